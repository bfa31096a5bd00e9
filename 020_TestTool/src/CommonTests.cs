/*
 * Defines editor test commands that read table rows through a shared Common object or straight
 * from Test.getParams and turn each row into editor input. Cells list entities by hexadecimal
 * handle separated by ';' and give points as handles, which Test.getPositionFromPoint turns into a
 * Point3d that is sent as "X,Y,Z" text. Command tests clear the selection, add the row's handles
 * and send the command name and its inputs as successive TestExecuteCommand calls. Comparison
 * tests instead check geometry, handle counts or property values and report through
 * Test.testSuccess, Test.testError or Common.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Symbols.Tables;

namespace TestTool
{
    /// <summary>
    /// The only state shared between command methods is testSet, which each Common-based command
    /// replaces before reading rows; the static Compare methods take one reference point for each
    /// side and compare positions relative to it.
    /// </summary>
    class CommonTests
    {
        #region Переменные
        /// <summary>
        /// Each constant is the name given to its CommandMethod attribute, so changing a value
        /// changes the command name that test scripts must call.
        /// </summary>
        const string T_COMMON_COPY = "T_COMMON_COPY";
        const string T_COMMON_COPYBASE = "T_COMMON_COPYBASE";
        const string T_COMMON_COPYCLIP = "T_COMMON_COPYCLIP";
        const string T_COMMON_MOVE = "T_COMMON_MOVE";
        const string T_COMMON_ROTATE = "T_COMMON_ROTATE";
        const string T_COMMON_MIRROR = "T_COMMON_MIRROR";
        const string T_COMMON_OFFSET = "T_COMMON_OFFSET";
        const string T_COMMON_SCALE = "T_COMMON_SCALE";
        const string T_COMMON_COMPARE_GEOMETRY = "T_COMMON_COMPARE_GEOMETRY";
        const string T_COMMON_COMPARE_GEOMETRY_F = "T_COMMON_COMPARE_GEOMETRY_F";
        const string T_COMMON_COMPARE_COUNT = "T_COMMON_COMPARE_COUNT";
        const string T_COMMON_COMPARE_COUNT_F = "T_COMMON_COMPARE_COUNT_F";
        const string T_COMMON_COMPARE_PARAMS = "T_COMMON_COMPARE_PARAMS";
        const string T_COMMON_WRITE_IDS = "T_COMMON_WRITE_IDS";
        const string T_COMMON_WRITE_IDS_F = "T_COMMON_WRITE_IDS_F";
        /// <summary>
        /// The registered names here are "T_COMMON_TEST" and "T_COMMON_TEST2", which differ from
        /// the identifiers WORK_TEST and WORK_TEST2.
        /// </summary>
        const string T_COMMON_WORK_TEST = "T_COMMON_TEST";
        const string T_COMMON_WORK_TEST2 = "T_COMMON_TEST2";
        const string T_COMMON_EXPLODE = "T_COMMON_EXPLODE";
        /// <summary>
        /// Every Common-based command assigns a new instance before its loop, so the reference left
        /// by a previous command is replaced and its rows are not reused.
        /// </summary>
        Common testSet;
        #endregion

        #region test_T_COMMON_EXPLODE
        ///<summary>
        ///T_COMMON_EXPLODE
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_EXPLODE, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_EXPLODE()
        {
            #region Настройки
            // The column defaults to "Объекты"; a non-empty reply replaces it, with every "%20"
            // turned into a space, so "Col%201" becomes "Col 1".
            string objectStr = "Объекты";
            string mainParam = new InputJig().GetText("Введите колонку");
            if (mainParam.Length != 0)
            {
                objectStr = mainParam.Replace("%20", " ");
            }
            string[] param = { objectStr };
            // The chosen column is the only one requested and also the key read from each row
            // below, so both uses must agree.
            testSet = new Common("", param, T_COMMON_EXPLODE);
            #endregion

            #region Логика
            // success turns false only on an exception, so a table with no rows, or with only
            // empty object cells, still ends in testSuccess.
            bool success = true;
            if (testSet.List.Count != 0)
            {
                foreach (Param row in testSet.List)  // для каждой строки
                {
                    try
                    {
                        if (row.Value[objectStr].Length != 0) // если строка не пустая
                        {
                            #region Логика
                            Test.getListBefore();
                            string[] objArray = row.Value[objectStr].Split(';');  // выделяем объекты участвующие в операции
                            // Clearing first keeps handles left by an earlier row or command out
                            // of this explode.
                            McObjectManager.SelectionSet.ClearSelection();
                            foreach (string handle in objArray) // заполняем набор выделения
                            {
                                // Empty pieces, like the one after a trailing ';', are skipped, so
                                // "0x1A;0x2B;" selects two objects.
                                if (handle.Length != 0)
                                {
                                    McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                                }
                            }
                            // explode is sent with an empty parameter string right after the
                            // selection is built.
                            McContext.TestExecuteCommand("explode","");
                            #endregion
                        }
                        else
                        {
                            #region Нет входных параметров
                            McContext.ShowNotification("Не указаны объекты");
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        #region Ошибка анализа данных
                        // The loop goes on after a failing row; the failure shows only in
                        // falseTestRun and in the final result.
                        success = false;
                        testSet.falseTestRun(ex);
                        #endregion
                    }
                }
            }
            #endregion

            #region Подведение итогов
            if (success)
            {
                Test.testSuccess();
            }
            else
            {
                Test.testError();
            }
            #endregion
        }
        #endregion

        #region T_COMMON_WORK_TEST
        ///<summary>
        ///T_COMMON_WORK_TEST
        ///<para>
        ///Параметры:
        ///        "Команда"
        ///        "Параметры"
        ///        "Объекты"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_WORK_TEST, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw | CommandFlags.Transparent)]
        public void test_T_COMMON_WORK_TEST()
        {
            #region Логика
            // For each row with a "Команда" cell, runs that command with parameters built from
            // "Параметры", then colours every object Test.GetIds reports and appends its handle to
            // the row's "Объекты" cell. An exception in any row, or a table with no rows, fails
            // the run.
            bool success = true;
            string testError = "";
            // для каждой строки
            Test.Initialize();
            // Test.Initialize runs first; the three columns are then requested as one ';'-joined
            // string instead of through Common.
            List<Param> tableList = Test.getParams("Команда;Параметры;Объекты");
            List<string> objectsList = new List<string>();
            if (tableList.Count != 0)
            {
                foreach (Param row in tableList)
                {
                    try
                    {
                        // Rows with an empty command are skipped without changing success.
                        if (row.Value["Команда"].Length != 0) // если строка не пустая
                        {
                            #region Логика

                            #region Получение исходного кода
                            // The snapshot has to be taken before the command runs, since it is
                            // what Test.GetIds receives afterwards.
                            Test.getListBefore();
                            var before = Test.listBefore;
                            #endregion

                            #region Выполнение кода
                            // Split(' ') keeps empty tokens, so doubled spaces or an empty cell
                            // give "" tokens, which parseParam turns into a lone space.
                            var parameters = row.Value["Параметры"].Split(' ').ToList();
                            string workParam = "";
                            foreach(string param in parameters)
                            {
                                // The prefix test uses the upper-cased token, so "arr=" also
                                // matches, and Substring(4) drops exactly those four characters
                                // from the token as typed.
                                if (param.ToUpper().IndexOf("ARR=")== 0)
                                {
                                    string[] elements = param.Substring(4).Split(';');
                                    // The last ';'-separated piece is the template and every
                                    // earlier piece is substituted for "#ARR" in it. E.g.
                                    // "ARR=a;b;X#ARR" gives x = 2, i runs over 0 and 1, and "Xa Xb
                                    // " is added; with one piece the loop does not run and nothing
                                    // is added.
                                    for(int x = elements.Length-1, i = 0; i < x; i++)
                                    {
                                        // Each expanded token goes through parseParam, so
                                        // "ARR=0x1A;0x2B;PT=#ARR" yields "PT=0x1A" and "PT=0x2B",
                                        // both converted to coordinate text.
                                        workParam += parseParam(elements[x].Replace("#ARR", elements[i]));
                                    }
                                }
                                else
                                {
                                    workParam += parseParam(param);
                                }
                            }
                            // The command name and the whole parameter string go out in one call;
                            // the trailing space from parseParam keeps the tokens apart.
                            McContext.TestExecuteCommand(row.Value["Команда"], workParam);


                            // Test.GetIds receives the before-snapshot, and every id it returns is
                            // processed below.
                            List<McObjectId> after = Test.GetIds(before);
                            for (int c = 0; c < after.Count; c++)
                            {
                                var entt = after[c].GetObjectOfType<McDbEntity>();
                                // Each returned object is recoloured with Test.trueColor and
                                // written back with Update before its handle is recorded.
                                entt.Color = Test.trueColor;
                                entt.Update();
                                long handle = 0;
                                McObjectId blockId = McObjectId.Null;
                                // Only the low part of the handle is used, in upper-case hex, so a
                                // handle of 26 becomes "0x1A;".
                                entt.ID.ToHandle(ref handle, ref blockId);
                                McTable table = row.Table.GetObject() as McTable;
                                // += appends, so handles already in the cell stay in front of the
                                // new ones; the table is fetched again for every object.
                                table[row.Row, row.Column["Объекты"]].Value += "0x" + handle.ToString("X") + ";";
                            }
                            #endregion

                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the latest exception message is kept for testError; later rows
                        // still run.
                        testError = ex.Message;
                        success = false;
                    }
                }
            }
            else
            {
                // A table with no rows counts as a failure here, unlike T_COMMON_EXPLODE.
                success = false;
            }
            #endregion

            #region Подведение итогов
            if (success)
            {
                Test.testSuccess();
            }
            else
            {
                Test.testError(testError);
            }
            #endregion
        }

       /// <summary>
       /// Rewrites one parameter token for TestExecuteCommand. A "PT=" token whose value starts
       /// with "0x" gets that value replaced by Test.getStringPositionFromPoint's text; an "OBJ="
       /// token that contains "PT=0x..." keeps its part before "PT=" and has the rest converted.
       /// </summary>
       public string parseParam(string param)
        {
            // Every path returns the text followed by a space so tokens can be joined directly; an
            // unrecognised token comes back as typed plus that space.
            string value = param+" ";
            if (param.ToUpper().IndexOf("PT=") == 0)
            {
               string[] arrayPoint = param.Split('=');

                // Split('=') on "PT=0x1A" gives "PT" and "0x1A". Only a lower-case "0x" prefix
                // triggers conversion, so "PT=0X1A" or "PT=10,20" pass through; a bare "PT=" gives
                // an empty value and is left unchanged.
                if (arrayPoint[1].IndexOf("0x") == 0)
                {
                    value = "PT=" + Test.getStringPositionFromPoint(arrayPoint[1]) + " ";
                }
            }
            if (param.ToUpper().IndexOf("OBJ=") == 0)
            {
                // The search runs on the upper-cased token and finds the first "PT=":
                // "OBJ=5;PT=0x1A" gives index 6, ptStr "0x1A" and objStr "OBJ=5;", and the result
                // is "OBJ=5;PT=" followed by the converted position and a space.
                int index = param.ToUpper().IndexOf("PT=");
                if (index != -1)
                {
                    string ptStr = param.Substring(index + 3);
                    string objStr = param.Substring(0, index);
                    // If the text after "PT=" does not start with "0x", the token comes back
                    // unchanged apart from the trailing space.
                    if (ptStr.IndexOf("0x") == 0)
                    {
                        value = objStr + "PT=" + Test.getStringPositionFromPoint(ptStr) + " ";
                    }
                }
            }
            return value;
        }
        #endregion

        #region T_COMMON_WORK_TEST2
        ///<summary>
        ///T_COMMON_WORK_TEST2
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Команда"
        ///        "Параметры"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_WORK_TEST2, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw | CommandFlags.Transparent)]
        public void test_T_COMMON_WORK_TEST2()
        {
            #region Настройки
            // Sends the command and each parameter token as separate calls with empty parameter
            // strings and writes nothing back to the table; tokens starting with "0x" become
            // coordinate text through Test.getStringPositionFromPoint.
            string mainParam = "Объекты";
            string[] param = { mainParam, "Команда", "Параметры" };
            testSet = new Common(mainParam, param,T_COMMON_WORK_TEST2);
            #endregion

            #region Логика
            bool success = true;
            // для каждой строки
            if (testSet.List.Count != 0)
            {
                foreach (Param row in testSet.List)
                {
                    try
                    {
                        if (row.Value["Команда"].Length != 0) // если строка не пустая
                        {
                            #region Логика

                            #region Получение исходного кода
                            Test.getListBefore();
                           var before = Test.listBefore;
                            #endregion

                            #region Выполнение кода
                            // An empty "Параметры" cell still splits into one empty token, so one
                            // empty call follows the command.
                            List<string> workParam = row.Value["Параметры"].Split(' ').ToList();
                            List<string> paramList = new List<string>();
                            // добавляем команду
                            paramList.Add(row.Value["Команда"]);

                            // добавляем параметры заменяя точки на координаты
                            foreach (string paramItem in workParam)
                            {

                                string newParam = paramItem;
                                // Only a lower-case "0x" at the very start triggers conversion;
                                // numbers, keywords and "0X..." tokens are sent as typed.
                                if (paramItem.IndexOf("0x") == 0)
                                {
                                    newParam = Test.getStringPositionFromPoint(paramItem);
                                }
                                paramList.Add(newParam);
                            }
                            // Calls go out in list order: the command first, then the parameters
                            // left to right as they appear in the cell.
                            for (int i = 0; i < paramList.Count; i++)
                            {
                                McContext.TestExecuteCommand(paramList[i], "");
                            }
                            #endregion

                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        testSet.falseTestRun(ex);
                        success = false;
                    }
                }
            }
            else
            {
                // A table with no rows counts as failure, unlike T_COMMON_EXPLODE.
                success = false;
            }
            #endregion

            #region Подведение итогов
            if (success)
            {
                Test.testSuccess();
            }
            else
            {
                Test.testError();
            }
            #endregion
        }
        #endregion

        #region T_COMMON_WRITE_IDS_F
        ///<summary>
        ///T_COMMON_WRITE_IDS_F
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_WRITE_IDS_F, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_WRITE_IDS_F()
        {
            #region Настройки
            // Does the same check as T_COMMON_WRITE_IDS but asks for the column first; an empty
            // reply keeps "Объекты" and "%20" becomes a space.
            string objectStr = "Объекты";
            string mainParam = new InputJig().GetText("Введите колонку");
            if (mainParam.Length != 0)
            {
                objectStr = mainParam.Replace("%20", " ");
            }
            string[] param = { objectStr };
            // The chosen column is Common's first argument, its only column, and later the column
            // handed to handleCheckWithCount.
            testSet = new Common(objectStr, param, T_COMMON_WRITE_IDS_F);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // A fresh after-snapshot is taken for every row and passed on with that row;
                    // testCheck then runs per row, not once after the loop.
                    Test.getListAfter();
                    var after = Test.listAfter;
                    testSet.handleCheckWithCount(objectStr, row, after);
                    testSet.testCheck();
                }
                catch (Exception ex)
                {
                    // An exception goes to falseTestRun and the next row is still processed.
                    testSet.falseTestRun(ex);
                }
            }
            #endregion
        }
        #endregion

        #region T_COMMON_WRITE_IDS
        ///<summary>
        ///T_COMMON_WRITE_IDS
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_WRITE_IDS, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_WRITE_IDS()
        {
            #region Настройки

            // Runs no editor command: each row's "Объекты" cell goes to handleCheckWithCount
            // together with the current Test.listAfter, and testCheck follows for that row.
            string[] param = { "Объекты" };
            testSet = new Common("Объекты", param, T_COMMON_WRITE_IDS);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    Test.getListAfter();
                    var after = Test.listAfter;
                    testSet.handleCheckWithCount("Объекты", row, after);
                    testSet.testCheck();
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            #endregion
        }
        #endregion

        #region T_COMMON_COMPARE_PARAMS
        ///<summary>
        ///T_COMMON_COMPARE_PARAMS
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Образец параметров"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COMPARE_PARAMS, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COMPARE_PARAMS()
        {
            #region Настройки

            // For every handle in "Объекты", reads the object's key-value properties and checks
            // each name#value pair from "Образец параметров", such as "A#1;B#x", against the
            // property's text. The outcome is shown only as a notification; testCheck runs for the
            // row whether or not the cells were filled.
            string[] param = { "Объекты", "Образец параметров" };
            testSet = new Common("", param, T_COMMON_COMPARE_PARAMS);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Both cells must be non-empty; otherwise only a notification is shown.
                    if (row.Value["Образец параметров"].Length != 0 && row.Value["Объекты"].Length != 0)
                    {
                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                       var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        // result covers the whole row: once a pair fails it stays false while the
                        // later objects are read.
                        bool result = true;
                        string[] objectArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        for (int i = 0; i < objectArray.Length; i++)
                        {
                            // Empty pieces, such as the one after a trailing ';', are skipped.
                            if (objectArray[i] != "")
                            {
                                McObjectId id = McObjectId.FromHandle(Test.strHandleToLong(objectArray[i])); // получаем ID объекта из таблицы
                                McEntity obj = id.GetObjectOfType<McEntity>();
                                McDbEntity entity = obj.DbEntity;
                                McProperties prop = entity.GetProperties(McProperties.PropertyType.KEYVALUE); // получаем параметры объекта ключ - значение
                                // The sample cell is split again for every object, so all objects
                                // are checked against the same pairs.
                                string[] arrayProp = row.Value["Образец параметров"].Split(';'); // записываем образцы параметров
                                foreach (string propMas in arrayProp) // проверяем соответствие объекта образцу
                                {
                                    // A piece without '#' gives a single element, so
                                    // nameAndValue[1] throws below and the row goes to
                                    // falseTestRun; an empty piece gives an empty name and is
                                    // skipped.
                                    string[] nameAndValue = propMas.Split('#');
                                    if (nameAndValue[0] != "")
                                    {
                                        // The comparison is on text, so the value's ToString form
                                        // must equal the cell exactly; "1.5" and "1,5" are
                                        // different.
                                        string value = prop.GetProperty(nameAndValue[0]).GetValue().ToString();
                                        McContext.ShowNotification(value + " = " + nameAndValue[1]);
                                        if (value != nameAndValue[1])
                                        {
                                            result = false;
                                            // break leaves only the loop over pairs; the remaining
                                            // objects are still read, but result cannot turn true
                                            // again.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (result)
                        {
                            McContext.ShowNotification("Test success");
                        }
                        else
                        {
                            McContext.ShowNotification("Test failure");
                        }
                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                    testSet.testCheck();
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            #endregion
        }
        #endregion

        #region T_COMMON_COMPARE_SCALE
        ///<summary>
        ///T_COMMON_SCALE
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Базовая точка"
        ///        "Масштаб"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_SCALE, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_SCALE()
        {
            #region Настройки

            // Selects the row's handles and sends scale, the base point and the factor as three
            // calls. Only objects and base point are required, so an empty "Масштаб" is sent as an
            // empty input.
            string[] param = { "Объекты", "Базовая точка", "Масштаб" };
            testSet = new Common("", param, T_COMMON_SCALE);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Rows failing this check only get a notification; the loop continues and
                    // testCheck still runs after all rows.
                    if (row.Value["Базовая точка"].Length != 0 && row.Value["Объекты"].Length != 0)
                    {

                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        Point3d point = Test.getPositionFromPoint(row.Value["Базовая точка"]);
                        // Each coordinate has ',' replaced by '.' before joining with ',', so a
                        // culture that prints decimals with a comma cannot break the X,Y,Z form: X
                        // 1,5, Y 2 and Z 0 give "1.5,2,0".
                        string x = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        // The factor gets the same change, so "0,5" is sent as "0.5".
                        string scale = row.Value["Масштаб"].Replace(',', '.');
                        McObjectManager.SelectionSet.ClearSelection();
                        // Every piece of the split goes to Test.strHandleToLong, including an
                        // empty one after a trailing ';'.
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }


                        McContext.TestExecuteCommand("scale", "");
                        McContext.TestExecuteCommand(x, "");
                        McContext.TestExecuteCommand(scale, "");
                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // testCheck runs once after all rows, not per row as in the WRITE_IDS commands.
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_COMPARE_OFFSET
        ///<summary>
        ///T_COMMON_OFFSET
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Точка смещения"
        ///        "Расстояние"
        ///        "Объекты копия"
        ///        "Количество копия"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_OFFSET, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_OFFSET()
        {
            #region Настройки

            // Sends offset, the distance, the side point and "Выход" in that order. The copy
            // columns are read with the others but are not required to be filled.
            string[] param = { "Объекты", "Точка смещения", "Расстояние", "Объекты копия", "Количество копия" };
            testSet = new Common("Объекты копия", param, T_COMMON_OFFSET);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Objects, point and distance must all be non-empty before anything is sent.
                    if (row.Value["Объекты"].Length != 0 && row.Value["Точка смещения"].ToString().Length != 0 && row.Value["Расстояние"].Length != 0)
                    {
                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        Point3d start = Test.getPositionFromPoint(row.Value["Точка смещения"]);
                        // Coordinates get ',' turned into '.' so decimal commas cannot clash with
                        // the ',' separators.
                        string x = start.X.ToString().Replace(',', '.') + "," + start.Y.ToString().Replace(',', '.') + "," + start.Z.ToString().Replace(',', '.');
                        string dist = row.Value["Расстояние"];
                        McObjectManager.SelectionSet.ClearSelection();
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }
                        // выполняем команду по заполненному набору выделения
                        McContext.TestExecuteCommand("offset", "");
                        // The distance cell is sent as typed, without the ',' to '.' change
                        // applied to the point and to the scale factor.
                        McContext.TestExecuteCommand(dist, "");
                        McContext.TestExecuteCommand(x, "");
                        McContext.TestExecuteCommand("Выход", "");


                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_COMPARE_MIRROR
        ///<summary>
        ///T_COMMON_MIRROR
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Точка1"
        ///        "Точка2"
        ///        "Объекты копия"
        ///        "Количество копия"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_MIRROR, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_MIRROR()
        {
            #region Настройки

            // Sends mirror, the two axis points from "Точка1" and "Точка2", and "Нет" as the final
            // input; objects and both points must be non-empty.
            string[] param = { "Объекты", "Точка1", "Точка2", "Объекты копия", "Количество копия" };
            testSet = new Common("Объекты копия", param, T_COMMON_MIRROR);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Объекты"].Length != 0 && row.Value["Точка1"].Length != 0 && row.Value["Точка2"].Length != 0)
                    {
                        #region Логика
                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        string newObj = ""; // вторая точка оси отражения
                        Point3d start = Test.getPositionFromPoint(row.Value["Точка1"]);
                        // Both points use the same X,Y,Z text, with ',' turned into '.' inside
                        // each coordinate.
                        string startBase = start.X.ToString().Replace(',', '.') + "," + start.Y.ToString().Replace(',', '.') + "," + start.Z.ToString().Replace(',', '.');
                        Point3d end = Test.getPositionFromPoint(row.Value["Точка2"]);
                        newObj = end.X.ToString().Replace(',', '.') + "," + end.Y.ToString().Replace(',', '.') + "," + end.Z.ToString().Replace(',', '.');
                        McObjectManager.SelectionSet.ClearSelection();
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }
                        // выполняем команду по заполненному набору выделения
                        McContext.TestExecuteCommand("mirror", "");
                        McContext.TestExecuteCommand(startBase, "");
                        McContext.TestExecuteCommand(newObj, "");
                        // The order of the three inputs after the command matters: first axis
                        // point, second axis point, then the answer "Нет".
                        McContext.TestExecuteCommand("Нет", "");

                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_COMPARE_ROTATE
        ///<summary>
        ///T_COMMON_ROTATE
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Базовая точка"
        ///        "Угол"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_ROTATE, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_ROTATE()
        {
            #region Настройки

            // Sends rotate, the base point and the angle, then passes the before-snapshot to
            // handleCheckFull with an empty column name.
            string[] param = { "Объекты", "Базовая точка", "Угол" };
            testSet = new Common("", param, T_COMMON_ROTATE);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    // Only objects and base point are required; an empty angle is sent as an empty
                    // input.
                    if (row.Value["Объекты"].Length != 0 && row.Value["Базовая точка"].Length != 0)
                    {
                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        string ang = "";
                        Point3d point = Test.getPositionFromPoint(row.Value["Базовая точка"]);
                        string x = point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                        // The angle cell is either a value or a handle: only text of at least two
                        // characters starting with '0' then a lower-case 'x' becomes point
                        // coordinates. "90" and "5" are sent as typed, "0x1A" becomes X,Y,Z text,
                        // and "0X1A" is sent unchanged.
                        if (row.Value["Угол"].Length > 1)
                        {
                            if (row.Value["Угол"][0] == '0' && row.Value["Угол"][1] == 'x')
                            {
                                Point3d angle = Test.getPositionFromPoint(row.Value["Угол"]);
                                ang = angle.X.ToString().Replace(',', '.') + "," + angle.Y.ToString().Replace(',', '.') + "," + angle.Z.ToString().Replace(',', '.');
                            }
                            else
                            {
                                ang = row.Value["Угол"];
                            }
                        }
                        else
                        {
                            ang = row.Value["Угол"];
                        }

                        McObjectManager.SelectionSet.ClearSelection();
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }
                        // The notification shows the exact base point and angle text that the next
                        // calls send.
                        McContext.ShowNotification(x + " --  " + ang);
                        // выполняем команду по заполненному набору выделения
                        McContext.TestExecuteCommand("rotate", "");
                        McContext.TestExecuteCommand(x, "");
                        McContext.TestExecuteCommand(ang, "");

                        // получаем список Id объектов
                        testSet.handleCheckFull("", row, before);


                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_COMPARE_MOVE
        ///<summary>
        ///T_COMMON_MOVE
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Базовая точка"
        ///        "Точка вставки"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_MOVE, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_MOVE()
        {
            #region Настройки

            // Sends move, base point, destination and "Выход", then passes the snapshot taken
            // before this row's command to handleCheckFull with an empty column name.
            string[] param = { "Объекты", "Базовая точка", "Точка вставки" };
            testSet = new Common("", param, T_COMMON_MOVE);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Объекты"].Length != 0 && row.Value["Базовая точка"].Length != 0 && row.Value["Точка вставки"].Length != 0)
                    {
                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        Point3d start = Test.getPositionFromPoint(row.Value["Базовая точка"]);
                        // Both points use X,Y,Z text with ',' turned into '.' inside each
                        // coordinate, so 10,25 in a comma-decimal culture is sent as 10.25.
                        string base_x = start.X.ToString().Replace(',', '.') + "," + start.Y.ToString().Replace(',', '.') + "," + start.Z.ToString().Replace(',', '.');
                        Point3d end = Test.getPositionFromPoint(row.Value["Точка вставки"]);
                        string x = end.X.ToString().Replace(',', '.') + "," + end.Y.ToString().Replace(',', '.') + "," + end.Z.ToString().Replace(',', '.');
                        McObjectManager.SelectionSet.ClearSelection();
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }
                        McContext.TestExecuteCommand("move", "");
                        McContext.TestExecuteCommand(base_x, "");
                        McContext.TestExecuteCommand(x, "");
                        // "Выход" is sent as the last input after the destination point, before
                        // the check runs.
                        McContext.TestExecuteCommand("Выход", "");

                        // получаем список Id объектов
                        testSet.handleCheckFull("", row, before);

                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_COPY
        ///<summary>
        ///T_COMMON_COPY
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Базовая точка"
        ///        "Точка вставки"
        ///        "Объекты копия"
        ///        "Количество копия"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COPY, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COPY()
        {
            #region Настройки

            // Sends the same inputs as move but with movecopy; no handleCheckFull follows, so rows
            // only reach testCheck after the loop.
            string[] param = { "Объекты", "Базовая точка", "Точка вставки", "Объекты копия", "Количество копия" };
            testSet = new Common("Объекты копия", param, T_COMMON_COPY);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Объекты"].Length != 0 && row.Value["Базовая точка"].Length != 0 && row.Value["Точка вставки"].Length != 0)
                    {
                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        Point3d start = Test.getPositionFromPoint(row.Value["Базовая точка"]);
                        string base_x = start.X.ToString().Replace(',', '.') + "," + start.Y.ToString().Replace(',', '.') + "," + start.Z.ToString().Replace(',', '.');
                        Point3d end = Test.getPositionFromPoint(row.Value["Точка вставки"]);
                        string x = end.X.ToString().Replace(',', '.') + "," + end.Y.ToString().Replace(',', '.') + "," + end.Z.ToString().Replace(',', '.');
                        McObjectManager.SelectionSet.ClearSelection();
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }
                        // Order after the command: base point, insertion point, then "Выход".
                        McContext.TestExecuteCommand("movecopy", "");
                        McContext.TestExecuteCommand(base_x, "");
                        McContext.TestExecuteCommand(x, "");
                        McContext.TestExecuteCommand("Выход", "");
                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_COPYBASE
        ///<summary>
        ///T_COMMON_COPYBASE
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Базовая точка"
        ///        "Точка вставки"
        ///        "Объекты копия"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COPYBASE, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COPYBASE()
        {
            #region Настройки

            // Copies with copybase at the base point and pastes with pasteclip at the insertion
            // point, then passes "Объекты копия" to handleCheckFull, where move and rotate pass an
            // empty name.
            string[] param = { "Объекты", "Базовая точка", "Точка вставки", "Объекты копия" };
            testSet = new Common("Объекты копия", param, T_COMMON_COPYBASE);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Объекты"].Length != 0 && row.Value["Базовая точка"].Length != 0 && row.Value["Точка вставки"].Length != 0)
                    {
                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        Point3d start = Test.getPositionFromPoint(row.Value["Базовая точка"]);
                        string base_x = start.X.ToString().Replace(',', '.') + "," + start.Y.ToString().Replace(',', '.') + "," + start.Z.ToString().Replace(',', '.');
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        Point3d end = Test.getPositionFromPoint(row.Value["Точка вставки"]);
                        string x = end.X.ToString().Replace(',', '.') + "," + end.Y.ToString().Replace(',', '.') + "," + end.Z.ToString().Replace(',', '.');
                        McObjectManager.SelectionSet.ClearSelection();
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }
                        // The base point is sent right after copybase, and the insertion point
                        // right after pasteclip.
                        McContext.TestExecuteCommand("copybase", "");
                        McContext.TestExecuteCommand(base_x, "");
                        McContext.TestExecuteCommand("pasteclip", "");
                        McContext.TestExecuteCommand(x, "");

                        // объекты полученные после выполнения команды помещаем в таблицу
                        testSet.handleCheckFull("Объекты копия", row, before);
                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_COPYCLIP
        ///<summary>
        ///T_COMMON_COPYCLIP
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Базовая точка"
        ///        "Точка вставки"
        ///        "Объекты копия"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COPYCLIP, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COPYCLIP()
        {
            #region Настройки

            // Sends copyclip, then pasteclip and the insertion point; "Базовая точка" must still
            // be non-empty to pass the check below.
            string[] param = { "Объекты", "Базовая точка", "Точка вставки", "Объекты копия" };
            testSet = new Common("Объекты копия", param, T_COMMON_COPYCLIP);
            #endregion

            #region Логика
            // для каждой строки
            foreach (Param row in testSet.List)
            {
                testSet.showRow();
                try
                {
                    if (row.Value["Объекты"].Length != 0 && row.Value["Базовая точка"].Length != 0 && row.Value["Точка вставки"].Length != 0)
                    {
                        #region Логика

                        #region Получение исходного кода
                        Test.getListBefore();
                        var before = Test.listBefore;
                        #endregion

                        #region Выполнение кода
                        string[] objArray = row.Value["Объекты"].Split(';'); // выделяем объекты участвующие в операции
                        Point3d end = Test.getPositionFromPoint(row.Value["Точка вставки"]);
                        string x = end.X.ToString().Replace(',', '.') + "," + end.Y.ToString().Replace(',', '.') + "," + end.Z.ToString().Replace(',', '.');
                        McObjectManager.SelectionSet.ClearSelection();
                        foreach (string handle in objArray) // заполняем набор выделения
                        {
                            McObjectManager.SelectionSet.AddToSelection(McObjectId.FromHandle(Test.strHandleToLong(handle)));
                        }
                        // No point is sent between copyclip and pasteclip; the only coordinate
                        // input is the insertion point that follows pasteclip.
                        McContext.TestExecuteCommand("copyclip", "");
                        McContext.TestExecuteCommand("pasteclip", "");
                        McContext.TestExecuteCommand(x, "");
                        // объекты полученные после выполнения команды помещаем в таблицу
                        testSet.handleCheckFull("Объекты копия", row, before);
                        #endregion

                        #endregion
                    }
                    else // если не введены параметры
                    {
                        #region Нет входных параметров
                        McContext.ShowNotification("Не указаны параметры");
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
            #endregion
        }
        #endregion

        #region T_COMMON_TEST_COMPARE_GEOMETRY
        ///<summary>
        ///T_COMMON_COMPARE_GEOMETRY
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Образец"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COMPARE_GEOMETRY, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COMPARE_GEOMETRY()
        {
            // Compares the fixed columns "Объекты" and "Образец".
            compare_geometry("Объекты", "Образец", T_COMMON_COMPARE_GEOMETRY);
        }
        #endregion

        #region T_COMMON_TEST_COMPARE_GEOMETRY_F
        ///<summary>
        ///T_COMMON_COMPARE_GEOMETRY
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Образец"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COMPARE_GEOMETRY_F, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COMPARE_GEOMETRY_F()
        {
            #region Настройки
            // Both column names can be replaced at the two prompts; an empty reply keeps the
            // default and "%20" becomes a space.
            string objectStr = "Объекты";
            string sampleStr = "Образец";
            InputJig jig = new InputJig();
            string mainParam = jig.GetText("Введите первую колонку");
            if (mainParam.Length != 0)
            {
                objectStr = mainParam.Replace("%20", " ");
            }
            mainParam = jig.GetText("Введите вторую колонку");
            if (mainParam.Length != 0)
            {
                sampleStr = mainParam.Replace("%20", " ");
            }
            #endregion

            compare_geometry(objectStr, sampleStr, T_COMMON_COMPARE_GEOMETRY_F);

        }
        #endregion
        /// <summary>
        /// For each row with a non-empty object cell, gathers the geometry pieces of both columns
        /// with setList and requires equal counts, then looks for each object piece among the
        /// sample pieces of the same type after moving both sets to their own minimum corner. A
        /// sample piece may satisfy several object pieces, so the matching is not one-to-one.
        /// </summary>
        public void compare_geometry(string objectStr, string sampleStr, string testName)
        {
            #region Логика
            // success turns true only when rows exist; with none, the message is "Пустой список".
            bool success = false;
            string testError = "Объекты не равны";
            string[] param = { objectStr, sampleStr };
            testSet = new Common("", param, testName);
            if (testSet.List.Count != 0)
            {
                success = true;
                // для каждой строки
                foreach (Param row in testSet.List)
                {
                    // Rows with an empty object cell are skipped and cannot fail the run; if every
                    // row is skipped, the result is success.
                    if (row.Value[objectStr].Length != 0)
                    {
                        // baseGeom is only scratch space handed to setList and shared by both
                        // calls; the gathered pieces come back in baseMainGeom and sampleGeom.
                        List<EntityGeometry> baseGeom = new List<EntityGeometry>();
                        List<EntityGeometry> baseMainGeom = new List<EntityGeometry>();
                        baseMainGeom.Clear();
                        string[] objectArray = row.Value[objectStr].Split(';');
                        baseMainGeom = setList(objectArray, baseGeom, baseMainGeom);
                        List<EntityGeometry> sampleGeom = new List<EntityGeometry>();
                        sampleGeom.Clear();
                        string[] sampleArray = row.Value[sampleStr].Split(';');
                        sampleGeom = setList(sampleArray, baseGeom, sampleGeom);
                        // Both lists empty fails with "Пустые объекты"; if only one is empty, the
                        // counts differ and the count message is used.
                        if (baseMainGeom.Count + sampleGeom.Count != 0)
                        {
                            // Inside this branch both lists hold the same non-zero count, which
                            // getMinPoint needs because it reads element 0.
                            if (baseMainGeom.Count == sampleGeom.Count)
                            {
                                // Each set is measured from its own minimum corner, so equal
                                // shapes in different places match. If the object minimum is
                                // (10,10) and the sample minimum (110,50), an object line
                                // (10,10)-(20,10) and a sample line (110,50)-(120,50) both become
                                // (0,0)-(10,0).
                                Point3d baseMainMinPoint = getMinPoint(baseMainGeom);
                                Point3d sampleMinPoint = getMinPoint(sampleGeom);

                                foreach (EntityGeometry mainItem in baseMainGeom)
                                {
                                    // test is reset for every object piece and set by any sample
                                    // piece of the same type that matches; type pairs not listed
                                    // below never match.
                                    bool test = false;
                                    foreach (EntityGeometry sampleItem in sampleGeom)
                                    {
                                        // Two LOCAL pieces count as matching without comparing
                                        // their geometry.
                                        if (mainItem.GeometryType == EntityGeomType.LOCAL && sampleItem.GeometryType == EntityGeomType.LOCAL)
                                        {
                                            test = true;
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.CIRCARC && sampleItem.GeometryType == EntityGeomType.CIRCARC && CompareCircArc(mainItem.CircArc, baseMainMinPoint, sampleItem.CircArc, sampleMinPoint))
                                        {
                                            test = true;
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.LINE && sampleItem.GeometryType == EntityGeomType.LINE && CompareLine(mainItem.LineSeg, baseMainMinPoint, sampleItem.LineSeg, sampleMinPoint))
                                        {
                                            test = true;
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.ELLIPARC && sampleItem.GeometryType == EntityGeomType.ELLIPARC && CompareEllipArc(mainItem.EllipArc, baseMainMinPoint, sampleItem.EllipArc, sampleMinPoint))
                                        {
                                            test = true;
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.POLYLINE && sampleItem.GeometryType == EntityGeomType.POLYLINE && ComparePolyLine(mainItem.Polyline, baseMainMinPoint, sampleItem.Polyline, sampleMinPoint))
                                        {
                                            test = true;
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.TEXT && sampleItem.GeometryType == EntityGeomType.TEXT && CompareTextGeom(mainItem.Text, baseMainMinPoint, sampleItem.Text, sampleMinPoint))
                                        {
                                            test = true;
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.POINT && sampleItem.GeometryType == EntityGeomType.POINT)
                                        {
                                            // Point pieces are compared on X and Y only, with Z
                                            // set to 0 on both sides.
                                            Point3d newPoint = new Point3d(mainItem.Point.X - baseMainMinPoint.X, mainItem.Point.Y - baseMainMinPoint.Y, 0);
                                            Point3d newpoint2 = new Point3d(sampleItem.Point.X - sampleMinPoint.X, sampleItem.Point.Y - sampleMinPoint.Y, 0);
                                            if (ComparePoint(newPoint, newpoint2))
                                            {
                                                test = true;
                                            }
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.NURBSPLINE && sampleItem.GeometryType == EntityGeomType.NURBSPLINE && CompareSpline(mainItem.Nurb, sampleItem.Nurb, baseMainMinPoint, sampleMinPoint))
                                        {
                                            test = true;
                                        }
                                        if (mainItem.GeometryType == EntityGeomType.HATCH && sampleItem.GeometryType == EntityGeomType.HATCH && CompareHatch(mainItem.HatchGeom, sampleItem.HatchGeom, baseMainMinPoint, sampleMinPoint))
                                        {
                                            test = true;
                                        }
                                    }
                                    // One unmatched piece fails the run; a later match never sets
                                    // success back to true.
                                    if (!test)
                                    {
                                        success = test;
                                    }
                                }
                            }
                            else
                            {
                                success = false;
                                // testError holds the reason set most recently, so a later row can
                                // overwrite an earlier row's text; a row failing only on unmatched
                                // pieces keeps whatever text is there, "Объекты не равны" by
                                // default.
                                testError = "Не совпадает количество сущностей объектов";
                            }
                        }
                        else
                        {
                            success = false;
                            testError = "Пустые объекты";
                        }

                    }
                }
            }
            else
            {
                testError = "Пустой список";
            }

            #endregion

            #region Подведение итогов
            if (success)
            {
                Test.testSuccess("Все объекты равны");
            }
            else
            {
                Test.testError(testError);
            }
            #endregion
        }
        /// <summary>
        /// Turns handles into geometry pieces and appends them to list, which is also returned.
        /// Groups and block references on layer "TEST", compared after ToUpper so "test" matches
        /// too, contribute their members' or the decomposed block's geometry; other entities
        /// contribute their own GeometryCache. testList is only scratch, cleared for each handle
        /// and then replaced by the list that applies.
        /// </summary>
        private List<EntityGeometry> setList(string[] handles, List<EntityGeometry> testList, List<EntityGeometry> list)
        {
            
            foreach (string item in handles)
            {
                if (item.Length != 0)
                {
                    // Handles resolve in the active document; empty pieces from a trailing ';' are
                    // kept out by the length check above.
                    McObjectId id = McObjectId.FromHandle(Test.strHandleToLong(item), McDocument.ActiveDocument.ID);
                    testList.Clear();
                    McEntity entity = id.GetObjectOfType<McEntity>();
                    // Both the group and block tests read the layer through entity, so the
                    // McEntity lookup comes first; a group or block on another layer falls through
                    // to the plain entity test.
                    if(id.IdentifiesObjectOfType<McGroup>() && entity.DbEntity.Layer.ToUpper() =="TEST")
                    {
                        McGroup group = id.GetObjectOfType<McGroup>();
                        testList =getEntityGeometryFromGroup(group);
                    }
                    else if(id.IdentifiesObjectOfType<McBlockRef>() && entity.DbEntity.Layer.ToUpper() == "TEST")
                    {
                        McBlockRef block = id.GetObjectOfType<McBlockRef>();
                        testList = getEntityGeometryFromBlock(block);
                    }
                    else if (id.IdentifiesObjectOfType<McEntity>())
                    {
                        testList = id.GetObjectOfType<McEntity>().GeometryCache;
                    }
                    // If none of the three tests passed, testList is the list just cleared, so the
                    // handle adds nothing.
                    foreach (var geometry in testList)
                    {
                        list.Add(geometry);
                    }
                }
            }
            return list;
        }
        #region T_COMMON_COMPARE_COUNT
        ///<summary>
        ///T_COMMON_COMPARE_COUNT
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Количество объектов"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COMPARE_COUNT, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COMPARE_COUNT()
        {
            // Checks each row's "Объекты" cell against the number in "Количество объектов".
            compare_count("Объекты", "Количество объектов");
        }
        #endregion

        #region T_COMMON_COMPARE_COUNT_F
        ///<summary>
        ///T_COMMON_COMPARE_COUNT
        ///<para>
        ///Параметры:
        ///        "Объекты"
        ///        "Количество объектов"
        ///</para>
        ///</summary>
        [CommandMethod(T_COMMON_COMPARE_COUNT_F, CommandFlags.NoCheck | CommandFlags.NoPrefix | CommandFlags.Redraw)]
        public void test_T_COMMON_COMPARE_COUNT_F()
        {
            #region Настройки
            // Both column names can be replaced at the two prompts; an empty reply keeps the
            // default and "%20" becomes a space.
            string objectsStr = "Объекты";
            string objectCountStr = "Количество объектов";
            InputJig jig = new InputJig();
            string mainParam = jig.GetText("Введите первую колонку");
            if (mainParam.Length != 0)
            {
                objectsStr = mainParam.Replace("%20", " ");
            }
            mainParam = jig.GetText("Введите вторую колонку");
            if (mainParam.Length != 0)
            {
                objectCountStr = mainParam.Replace("%20", " ");
            }

            #endregion
            compare_count(objectsStr, objectCountStr);

        }
        /// <summary>
        /// Reads rows with Test.getParams after Test.Initialize; a table with no rows fails. There
        /// is no try block, so an exception from getParams or from reading a cell leaves the method
        /// before any result is reported.
        /// </summary>
        private static void compare_count(string objectsStr, string objectCountStr)
        {
            Test.Initialize();
            #region Логика
            bool success = false;
            List<Param> tableList = Test.getParams(objectsStr + ";" + objectCountStr);
            if (tableList.Count != 0)
            {
                success = true;
                // для каждой строки
                foreach (Param row in tableList)
                {
                    // Handles are stored with a trailing semicolon, so "0x1A;0x2B;" splits into
                    // three pieces and counts as two objects; an empty or non-numeric count cell
                    // counts as a mismatch.
                    int count;
                    if (!int.TryParse(row.Value[objectCountStr], out count) || row.Value[objectsStr].Split(';').Length-1 != count)
                    {
                        success = false;
                        // Colouring happens inside the loop, which keeps going, so one run marks
                        // every mismatching row and not just the first.
                        Test.setColorTable(row, Test.falseColor);
                    }
                }
            }
            #endregion

            #region Подведение итогов
            if (success)
            {
                Test.testSuccess();
            }
            else
            {
                Test.testError();
            }
            #endregion
        }
        #region Методы вспомогательные
        /// <summary>
        /// Cравнивает точки по координатам
        /// </summary>
        /// <param name="point1">Точка 1</param>
        /// <param name="point2">Точка 2</param>
        /// <returns></returns>
        public static bool ComparePoint(Point3d point1, Point3d point2)
        {
            // Each coordinate is rounded to three decimals and then compared exactly, so the
            // tolerance depends on where values fall: 1.0004 and 0.9996 both round to 1.000 and
            // match, while 1.0004 and 1.0006 round to 1.000 and 1.001 and do not.
            if (Math.Round(point1.X, 3) == Math.Round(point2.X, 3) && Math.Round(point1.Y, 3) == Math.Round(point2.Y, 3) && Math.Round(point1.Z, 3) == Math.Round(point2.Z, 3))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Сравнивает штриховки путем сравнения количества контуров и точек контуров
        /// </summary>
        /// <param name="hatch1">штриховка 1</param>
        /// <param name="hatch2">штриховка 2</param>
        /// <param name="point1">Базовая точка 1</param>
        /// <param name="point2">Базовая точка 2</param>
        /// <returns></returns>
        public static bool CompareHatch(Hatch hatch1, Hatch hatch2, Point3d point1, Point3d point2)
        {
            // result starts false, so hatches with different contour counts, or with no contours
            // at all, compare unequal.
            bool result = false;
            Point3d origin1 = new Point3d(hatch1.Origin.X-point1.X,hatch1.Origin.Y -point1.Y,0);
            Point3d origin2 = new Point3d(hatch2.Origin.X-point2.X,hatch2.Origin.Y -point2.Y,0);
            if (hatch1.Contours.Count == hatch2.Contours.Count)
            {
                // Every step and every point pair is also shown as a notification, so a hatch with
                // many points produces many messages.
                McContext.ShowNotification("if1");
                for (int i=0;i<hatch1.Contours.Count; i++)
                {
                    McContext.ShowNotification("for1");
                    // Contours are paired by index and points by index within them, using X and Y
                    // relative to each reference point with Z set to 0.
                    if (hatch1.Contours[i].Points.Count == hatch2.Contours[i].Points.Count)
                    {
                        McContext.ShowNotification("if2");
                        // A contour with no points sets neither flag and leaves result as it was.
                        bool anyMatched = false;
                        bool anyMismatched = false;
                        for (int j=0;j<hatch1.Contours[i].Points.Count; j++)
                        {
                            McContext.ShowNotification("for2");
                            Point3d newPoint1 = new Point3d(hatch1.Contours[i].Points[j].X-point1.X,hatch1.Contours[i].Points[j].Y-point1.Y,0);
                            Point3d newPoint2 = new Point3d(hatch2.Contours[i].Points[j].X- point2.X,hatch2.Contours[i].Points[j].Y- point2.Y,0);
                            McContext.ShowNotification(newPoint1.ToString() +"=="+newPoint2.ToString());
                            if (ComparePoint(newPoint1, newPoint2))
                            {
                                anyMatched=true;
                            }
                            else
                            {
                                anyMismatched=true;
                            }
                        }
                        // A contour passes only when every point matched; any mismatch, in points
                        // or in point count, ends the comparison with false.
                        if (anyMatched&&!anyMismatched)
                        {
                            McContext.ShowNotification("true");
                            result=true;
                        }
                        if (!anyMatched||anyMatched)
                        {
                            if (anyMismatched)
                            {
                                McContext.ShowNotification("false");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return result;

        }
        /// <summary>
        /// Сравнивает сплайны путем сравнения базовых точек и опорных точек сплайнов
        /// </summary>
        /// <param name="nurb1">сплайн 1</param>
        /// <param name="nurb2">сплайн 2</param>
        /// <param name="point1">Базовая точка 1</param>
        /// <param name="point2">Базовая точка 2</param>
        /// <returns></returns>
        public static bool CompareSpline(NurbCurve3d nurb1, NurbCurve3d nurb2, Point3d point1, Point3d point2)
        {
            // Control points are only compared after a gate: the same control point count, the
            // same IsClosed result, and matching start and end points, all in X and Y relative to
            // each reference point with Z set to 0. Failing the gate returns false.
            bool result = false;
            Point3d startPoint1 = new Point3d(nurb1.StartPoint.X - point1.X, nurb1.StartPoint.Y - point1.Y, 0);
            Point3d startPoint2 = new Point3d(nurb2.StartPoint.X - point2.X, nurb2.StartPoint.Y - point2.Y, 0);
            Point3d endPoint1 = new Point3d(nurb1.EndPoint.X - point1.X, nurb1.EndPoint.Y - point1.Y, 0);
            Point3d endPoint2 = new Point3d(nurb2.EndPoint.X - point2.X, nurb2.EndPoint.Y - point2.Y, 0);
            if (nurb1.NumControlPoints == nurb2.NumControlPoints && nurb1.IsClosed() == nurb2.IsClosed() && ComparePoint(startPoint1, startPoint2) && ComparePoint(endPoint1, endPoint2))
            {
                bool anyMatched = false;
                bool anyMismatched = false;
                // Control points are paired by index, so the same curve with its control points
                // listed in reverse compares unequal.
                for (int i = 0; i < nurb1.NumControlPoints; i++)
                {
                    Point3d newPoint = new Point3d(nurb1[i].X - point1.X, nurb1[i].Y - point1.Y, 0);
                    Point3d newPoint2 = new Point3d(nurb2[i].X - point2.X, nurb2[i].Y - point2.Y, 0);
                    if (ComparePoint(newPoint, newPoint2))
                    {
                        anyMatched = true;
                    }
                    else
                    {
                        anyMismatched = true;
                    }
                }
                // Taken together, the two checks give true only when at least one control point
                // was compared and none differed.
                if (anyMatched && !anyMismatched)
                {
                    result = true;
                }
                if (!anyMatched || anyMatched)
                {
                    if (anyMismatched)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Cравнивает линии по начальным и конечным точкам
        /// </summary>
        /// <param name="line1">Линия 1</param>
        /// <param name="point1">Базовая точка 1</param>
        /// <param name="line2">Линия 2</param>
        /// <param name="point2">Базовая точка 2</param>
        /// <returns></returns>
        public static bool CompareLine(LineSeg3d line1, Point3d point1, LineSeg3d line2, Point3d point2)
        {
            // Matches two segments by endpoints relative to each reference point, in all three
            // coordinates, in either direction: (0,0,0)-(10,0,0) matches (10,0,0)-(0,0,0) through
            // the second check.
            bool result = false;
            Point3d mainPoint1 = new Point3d();
            Point3d mainPoint2 = new Point3d();
            Point3d point3 = new Point3d();
            Point3d point4 = new Point3d();
            mainPoint1 = new Point3d(line1.StartPoint.X - point1.X, line1.StartPoint.Y - point1.Y, line1.StartPoint.Z - point1.Z);
            mainPoint2 = new Point3d(line1.EndPoint.X - point1.X, line1.EndPoint.Y - point1.Y, line1.EndPoint.Z - point1.Z);
            point3 = new Point3d(line2.StartPoint.X - point2.X, line2.StartPoint.Y - point2.Y, line2.StartPoint.Z - point2.Z);
            point4 = new Point3d(line2.EndPoint.X - point2.X, line2.EndPoint.Y - point2.Y, line2.EndPoint.Z - point2.Z);
            // & evaluates both comparisons, with the same outcome as &&; the second test below
            // accepts the segment with its ends swapped.
            if (ComparePoint(mainPoint1, point3) & ComparePoint(mainPoint2, point4))
            {
                result = true;
            }
            if (ComparePoint(mainPoint1, point4) && ComparePoint(mainPoint2, point3))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Cравнивает дуги по начальным, конечным точкам и центру 
        /// </summary>
        /// <param name="circle1">дуга 1</param>
        /// <param name="point1">Базовая точка 1</param>
        /// <param name="circle2">дуга 2</param>
        /// <param name="point2">Базовая точка 2</param>
        /// <returns></returns>
        public static bool CompareCircArc(CircArc3d circle1, Point3d point1, CircArc3d circle2, Point3d point2)
        {
            // Requires equal relative centers plus start and end points that match either in order
            // or swapped; with matching center and start point, the radius agrees as well.
            bool result = false;
            Point3d mainPoint1 = new Point3d(circle1.Center.X - point1.X, circle1.Center.Y - point1.Y, circle1.Center.Z - point1.Z);
            Point3d point3 = new Point3d(circle2.Center.X - point2.X, circle2.Center.Y - point2.Y, circle2.Center.Z - point2.Z);
            Point3d mainPoint2 = new Point3d(circle1.StartPoint.X - point1.X, circle1.StartPoint.Y - point1.Y, circle1.StartPoint.Z - point1.Z);
            Point3d mainPoint3 = new Point3d(circle1.EndPoint.X - point1.X, circle1.EndPoint.Y - point1.Y, circle1.EndPoint.Z - point1.Z);
            Point3d point4 = new Point3d(circle2.StartPoint.X - point2.X, circle2.StartPoint.Y - point2.Y, circle2.StartPoint.Z - point2.Z);
            Point3d point5 = new Point3d(circle2.EndPoint.X - point2.X, circle2.EndPoint.Y - point2.Y, circle2.EndPoint.Z - point2.Z);
            // The first check pairs start with start and end with end, the second start with end,
            // so an arc whose ends are listed the other way round still matches.
            if (ComparePoint(mainPoint2, point4) && ComparePoint(mainPoint3, point5) && ComparePoint(mainPoint1, point3))
            {
                result = true;
            }
            if (ComparePoint(mainPoint2, point5) && ComparePoint(mainPoint3, point4) && ComparePoint(mainPoint1, point3))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Cравнивает эллипсы по начальным, конечным точкам и центру 
        /// </summary>
        /// <param name="circle1">эллипс 1</param>
        /// <param name="point1">Базовая точка 1</param>
        /// <param name="circle2">эллипс 2</param>
        /// <param name="point2">Базовая точка 2</param>
        /// <returns></returns>
        public static bool CompareEllipArc(EllipArc3d circle1, Point3d point1, EllipArc3d circle2, Point3d point2)
        {
            // Uses the same rule as CompareCircArc for elliptical arcs: relative centers must
            // match, and start and end points must match in order or swapped.
            bool result = false;
            Point3d mainPoint1 = new Point3d(circle1.Center.X - point1.X, circle1.Center.Y - point1.Y, circle1.Center.Z - point1.Z);
            Point3d point3 = new Point3d(circle2.Center.X - point2.X, circle2.Center.Y - point2.Y, circle2.Center.Z - point2.Z);
            Point3d mainPoint2 = new Point3d(circle1.StartPoint.X - point1.X, circle1.StartPoint.Y - point1.Y, circle1.StartPoint.Z - point1.Z);
            Point3d mainPoint3 = new Point3d(circle1.EndPoint.X - point1.X, circle1.EndPoint.Y - point1.Y, circle1.EndPoint.Z - point1.Z);
            Point3d point4 = new Point3d(circle2.StartPoint.X - point2.X, circle2.StartPoint.Y - point2.Y, circle2.StartPoint.Z - point2.Z);
            Point3d point5 = new Point3d(circle2.EndPoint.X - point2.X, circle2.EndPoint.Y - point2.Y, circle2.EndPoint.Z - point2.Z);
            if (ComparePoint(mainPoint2, point4) && ComparePoint(mainPoint3, point5) && ComparePoint(mainPoint1, point3))
            {
                result = true;
            }
            if (ComparePoint(mainPoint2, point5) && ComparePoint(mainPoint3, point4) && ComparePoint(mainPoint1, point3))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Cравнивает ломаные по количеству и самим точкам
        /// </summary>
        /// <param name="line1">Ломаная 1</param>
        /// <param name="point1">Базовая точка 1</param>
        /// <param name="line2">Ломаная 2</param>
        /// <param name="point2">Базовая точка 2</param>
        /// <returns></returns>
        public static bool ComparePolyLine(Polyline3d line1, Point3d point1, Polyline3d line2, Point3d point2)
        {
            // Compares vertices by index after subtracting each reference point, in all three
            // coordinates. Two empty polylines compare equal, while the same vertices in reverse
            // order, such as (0,0)-(1,0) against (1,0)-(0,0), do not.
            bool result = false;
            List<Point3d> points1 = line1.Points.ToList();
            List<Point3d> points2 = line2.Points.ToList();
            // Different vertex counts return false without comparing points; inside, one mismatch
            // is enough for false even though the loop runs to the end.
            if (points1.Count == points2.Count)
            {
                result = true;
                for (int i = 0; i < points1.Count; i++)
                {
                    Point3d mainPoint1 = new Point3d(points1[i].X - point1.X, points1[i].Y - point1.Y, points1[i].Z - point1.Z);
                    Point3d point5 = new Point3d(points2[i].X - point2.X, points2[i].Y - point2.Y, points2[i].Z - point2.Z);
                    if (!ComparePoint(mainPoint1, point5))
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Cравнивает текст по высоте, тексту, направлению и базовой точке
        /// </summary>
        /// <param name="text1">Текст 1</param>
        /// <param name="point1">Базовая точка 1</param>
        /// <param name="text2">Текст 2</param>
        /// <param name="point2">Базовая точка 2</param>
        /// <returns></returns>
        public static bool CompareTextGeom(TextGeom text1, Point3d point1, TextGeom text2, Point3d point2)
        {
            // Matches text by relative origin in all three coordinates, height rounded to three
            // decimals, exact text and direction; Direction uses its type's == with no rounding.
            bool result = false;
            Point3d mainPoint1 = new Point3d(text1.Origin.X - point1.X, text1.Origin.Y - point1.Y, text1.Origin.Z - point1.Z);
            Point3d point3 = new Point3d(text2.Origin.X - point2.X, text2.Origin.Y - point2.Y, text2.Origin.Z - point2.Z);
            if (ComparePoint(mainPoint1, point3) && Math.Round(text1.Height,3) == Math.Round(text2.Height,3) && text1.Text == text2.Text && text1.Direction == text2.Direction)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Возвращает список геометрий объектов 
        /// </summary>
        /// <param name="listId">список id объектов</param>
        /// <returns></returns>
        public static List<EntityGeometry> getEntityGeometry(List<McObjectId> listId)
        {
            // Flattens the GeometryCache of every id into one list, keeping id order and the order
            // within each cache.
            List<EntityGeometry> list = new List<EntityGeometry>();
            foreach (McObjectId item in listId)
            {
                McEntity entity = item.GetObjectOfType<McEntity>();
                List<EntityGeometry> geom = entity.GeometryCache;
                foreach (EntityGeometry geometry in geom)
                {
                    list.Add(geometry);
                }
            }
            return list;
        }
        /// <summary>
        /// Возвращает список геометрий объектов из группы
        /// </summary>
        /// <param name="group">группа объектов</param>
        /// <returns></returns>
        public static List<EntityGeometry> getEntityGeometryFromGroup(McGroup group)
        {
            // ids stays null unless GetObjects fills it; when GetObjects returns false an empty
            // list comes back.
            List<EntityGeometry> list = new List<EntityGeometry>();
            List<McObjectId> ids = null;
            if (group.GetObjects(ref ids) == true)
            {
                list = getEntityGeometry(ids);
            }
            return list;
        }
        /// <summary>
        /// Decomposes the reference into ids and returns the geometry of those ids, or an empty
        /// list when none come back.
        /// </summary>
        public static List<EntityGeometry> getEntityGeometryFromBlock(McBlockRef block)
        {
            List<EntityGeometry> list = new List<EntityGeometry>();
            List<McObjectId> ids = new List<McObjectId>();
            block.Decompose(ids);
            if (ids.Count != 0)
            {
                list = getEntityGeometry(ids);
            }
            return list;
        }
        /// <summary>
        /// Возвращает минимальную точку из набора объектов
        /// </summary>
        /// <param name="list">Список геометрий объектов</param>
        /// <returns></returns>
        public static Point3d getMinPoint(List<EntityGeometry> list)
        {
            // Builds the per-axis minimum of every BndBlock.BasePoint, which need not be any
            // single item's point: (5,2,0) and (3,7,0) give (3,2,0). The list must not be empty,
            // since element 0 is read first.
            Point3d point = list[0].BndBlock.BasePoint;
            foreach (var item in list)
            {
                var itemPoint = item.BndBlock.BasePoint;
                if (itemPoint.X < point.X)
                {
                    point.X = itemPoint.X;
                }
                if (itemPoint.Y < point.Y)
                {
                    point.Y = itemPoint.Y;
                }
                if (itemPoint.Z < point.Z)
                {
                    point.Z = itemPoint.Z;
                }
            }
            return point;
        }
        /// <summary>
        /// Заполняет колонку табличным значением из listAfterTest
        /// </summary>
        /// <param name="param">Табличная переменная</param>
        /// <param name="column">Колонка заполнения</param>
        /// <returns>Пустое ли множество</returns>
        public static bool idsToTable(Param param, string column)
        {
            // result is true when Test.listAfter holds at least one id, and false when it is
            // empty.
            bool result = false;
            Test.getListAfter();
          var after = Test.listAfter;
            string ins = "";
            if (after.Count != 0)
            {
                result = true;
            }
            foreach (McObjectId id in after)
            {
                long l = 0;
                McObjectId objId = McObjectId.Null;
                id.ToHandle(ref l, ref objId);
                // Only the low part of each handle is written, in upper-case hex: ids with low
                // handles 10 and 31 give "0xA;0x1F;".
                ins += "0x" + l.ToString("X") + ";";
            }
            McTable iTable = param.Table.GetObject() as McTable;
            // Plain assignment replaces the cell's text, unlike T_COMMON_TEST which appends; the
            // table entity is then updated.
            iTable[param.Row, param.Column[column]].Value = ins;
            iTable.DbEntity.Update();
            return result;
        }
        #endregion
        #endregion
    }
}
