/*
 * Runs command-driven tests that build area and room objects in the drawing from table rows, then
 * check the objects that result. Each test builds a Common from its column headers and walks its
 * rows. For each row that has both a construction and a text position, it fills the shared
 * DataList with entries in order: screen picks as "s X,Y" pairs, typed options as "c ...{ENTER}",
 * and dialog field writes and button clicks. Before running the command through
 * Test.ExecuteCommand, it records the ids of the existing objects and later passes them with the
 * row to handleCheck. The first area test is different: it passes its points as a command string
 * built with switchType and 3D coordinates.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using TestTool;
using Pelvira.AplicationServices;

namespace SPDSTests
{
    /// <summary>
    /// Holds one test per command. All of them share the testSet field, and each test replaces it
    /// before reading its own rows.
    /// </summary>
    public class Area
    {

        /// <summary>
        /// Maps the table's construction-type code to the word placed after "opt=". When
        /// LocalStatus is set, the localized word is used; otherwise a one-letter key is used.
        /// Codes "1", "2", "5" and "3" map to "поЛная"/"F", "пРямоугольник"/"R", "Полилиния"/"P"
        /// and "Контур"/"C". Any other code, including an empty cell, misses both switches and
        /// returns "поЛная" whatever LocalStatus is. With LocalStatus false, code "4" therefore
        /// yields "поЛная", not a letter.
        /// </summary>
        private static string switchType(string type,Common testSet)
        {
            if (testSet.LocalStatus)
            {
                switch (type)
                {
                    case "1":
                        return "поЛная";
                    case "2":
                        return "пРямоугольник";
                    case "5":
                        return "Полилиния";
                    case "3":
                        return "Контур";
                }
            }
            else
            {
                switch (type)
                {
                    case "1":
                        return "F";
                    case "2":
                        return "R";
                    case "5":
                        return "P";
                    case "3":
                        return "C";
                }
            }
            return "поЛная";
        }

        /// <summary>
        /// Context of the test that is running: its row List, the reusable DataList, and the row
        /// display, failure and final check calls. Every test method reassigns it before its loop.
        /// </summary>
        private Common testSet;

        /// <summary>
        /// Each name serves both as the CommandMethod name and as the third argument to Common for
        /// that test's data.
        /// </summary>
        private const string T_AREAS_CREATE_quarters = "T_AREAS_CREATE_quarters";
        private const string T_AREAS_CREATE_AREA = "T_AREAS_CREATE_AREA";
        private const string T_AREAS_CREATE_AREA1 = "T_AREAS_CREATE_AREA1";
        private const string T_AREAS_CREATE_AREA2 = "T_AREAS_CREATE_AREA2";
        private const string T_AREAS_CREATE_AREA3 = "T_AREAS_CREATE_AREA3";
        private const string T_AREAS_CREATE_AREA4 = "T_AREAS_CREATE_AREA4";
        private const string T_AREAS_CREATE_AREA5 = "T_AREAS_CREATE_AREA5";
        /// <summary>
        /// Entry prefixes for the DataList: "c " comes before typed option text and "s " before a
        /// pick position. Dialog entries begin with "w " and are written as full literals further
        /// down.
        /// </summary>
        private const string cStr = "c ";
        private const string wStr = "w ";
        private const string sStr = "s ";
        /// <summary>
        /// Key tokens added to entries: ENTER ends a typed option, and Left is appended to the
        /// second entry of each pick pair.
        /// </summary>
        private const string ENT = "{ENTER}";
        private const string LEFT = "{Left}";
        private const string ESC = "{ESC}";



        /// <summary>
        /// Unlike the other area tests, this one does no zoom. It sends the whole construction to
        /// sparea as one argument string, "opt=&lt;type&gt; pt=x,y,z ... pt=x,y,z", and uses
        /// DataList only for the dialog that follows.
        /// </summary>
        [CommandMethod(T_AREAS_CREATE_AREA, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoBlockEditor)]
        public void test_T_AREAS_CREATE_AREA()
        {
            // Column names of this test's table. "Объекты" is also the first argument of Common
            // and of handleCheck.
            string[] htmlHeaders = {
                "Стек", "Тип построения", "Построение", "Положение текста",
                "Текст1", "Текст2", "Текст3", "Высота текста", "Граница", "Объекты", "Образец"
            };
            // Replacing testSet here discards whatever the previous test left in it, including its
            // DataList contents.
            testSet = new Common("Объекты", htmlHeaders, T_AREAS_CREATE_AREA);

            // Rows are handled one by one. An exception in a row goes to falseTestRun and the loop
            // moves on to the next row.
            foreach (Param item in testSet.List)
            {
                // Shows the current row before any of its entries are built, so a row that then
                // fails can still be seen.
                testSet.showRow();

                try
                {
                    // A row with an empty construction cell or an empty text-position cell only
                    // raises a notification, and handleCheck is not called for it.
                    if (item.Value["Построение"].Length != 0 && item.Value["Положение текста"].Length != 0)
                    {
                        // DataList is the same list object for every row, so it is cleared before
                        // refilling. source is read before the command runs, so handleCheck gets
                        // the ids that existed beforehand.
                        List<string> testModel = testSet.DataList;
                        List<McObjectId> source = Test.GetIds();
                        testModel.Clear();

                        // Установка параметров построения площади.
                        string testCommand = "";
                        string type = item.Value["Тип построения"];
                        // Example: type "2" with LocalStatus false starts the string as "opt=R",
                        // and with LocalStatus true as "opt=пРямоугольник".
                        testCommand += "opt=" + switchType(type, testSet);

                        // Each ';'-separated item is either a point reference beginning with "0x",
                        // which is turned into coordinates, or text passed on after "opt="
                        // unchanged. An empty item, such as one left by a trailing ';', becomes "
                        // opt=" with nothing after it.
                        string[] sPoints = item.Value["Построение"].Split(';');
                        for (int i = 0; i < sPoints.Length; i++)
                        {
                            // The length check keeps index [1] inside the string. A one-character
                            // item therefore always takes the option branch.
                            if (sPoints[i].Length > 1) 
                            {
                                if (sPoints[i][0] == '0' && sPoints[i][1] == 'x')
                                {
                                    Point3d point = Test.getPositionFromPoint(sPoints[i]);
                                    // ToString follows the current culture, which may write two
                                    // and a half as "2,5". Replacing ',' with '.' gives "2.5", so
                                    // commas remain only as coordinate separators, as in "
                                    // pt=2.5,10,0".
                                    testCommand += " pt=" + point.X.ToString().Replace(',', '.') + "," + point.Y.ToString().Replace(',', '.') + "," + point.Z.ToString().Replace(',', '.');
                                }
                                else
                                {
                                    testCommand += " opt=" + sPoints[i];
                                }
                            }
                            else
                            {
                                testCommand += " opt=" + sPoints[i];
                            }
                        }

                        // The text position is always the last "pt=" in the string, after every
                        // construction item.
                        Point3d point2 = Test.getPositionFromPoint(item.Value["Положение текста"]);
                        testCommand += " pt=" + point2.X.ToString().Replace(',', '.') + "," + point2.Y.ToString().Replace(',', '.') + "," + point2.Z.ToString().Replace(',', '.');


                        // Выбор свойств.
                        string sizeText = item.Value["Высота текста"];
                        // Entries for empty cells are left out, so the dialog keeps whatever it
                        // already holds in that field.
                        if (sizeText.Length != 0) 
                        { 
                            // The text height is written to the dialog's Edit control 0. The cell
                            // text follows "st" unchanged.
                            testModel.Add("w Площадь/#32770/0/go>/Edit/0/st" + sizeText); 
                        }

                        string isus1 = item.Value["Текст1"];
                        if (isus1.Length != 0)
                        {
                            // The three text cells go to RichEdit20W controls in a fixed order:
                            // Текст1 to control 1, Текст2 to control 0 and Текст3 to control 2.
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/1/st" + isus1);
                        }

                        string isus2 = item.Value["Текст2"];
                        if (isus2.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/0/st" + isus2);
                        }

                        string isus3 = item.Value["Текст3"];
                        if (isus3.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/2/st" + isus3);
                        }

                        // Only the exact value "1" queues the click on the border option. "0", an
                        // empty cell or any other text leaves it alone.
                        if (item.Value["Граница"] == "1")
                        {
                            testModel.Add("w Площадь/#32770/0/go>Отображать границу/Button/0/bc0");
                        }
                        // The OK click is always queued last, after every field entry, so it
                        // closes the dialog once the fields are filled.
                        testModel.Add("w Площадь/#32770/0/go>ОК/Button/0/bc0");

                        // Проверка.
                        McContext.ShowNotification(testCommand);
                        // The command string is shown as a notification and the queued entries are
                        // listed before the command runs, so both stay visible even if
                        // ExecuteCommand throws.
                        testSet.showDatalist(testModel);
                        // sparea receives the built string as its argument and the dialog entries
                        // as testModel.
                        Test.ExecuteCommand("sparea", testCommand, testModel);
                        // The last argument, 1, is the same for every row in all the tests here.
                        testSet.handleCheck("Объекты", item, source, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение и положение текста");
                    }
                }
                catch (Exception ex)
                {
                    // Records the failure for this row only; rows already checked keep their
                    // results.
                    testSet.falseTestRun(ex);
                }
            }
            // Runs once after every row, whether rows passed, failed or were skipped.
            testSet.testCheck();
        }

        /// <summary>
        /// Runs sparea1 with an empty argument string. Instead, the construction is entered through
        /// queued picks and typed options, after a zoom to the part of Стек before the first ';'.
        /// For an empty Стек cell, Split returns one empty item, so zoom receives "".
        /// </summary>
        [CommandMethod(T_AREAS_CREATE_AREA1, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoBlockEditor)]
        public void test_T_AREAS_CREATE_AREA1()
        {
            string[] htmlHeaders = {
                "Стек", "Тип построения", "Построение", "Положение текста",
                "Текст1", "Текст2", "Текст3", "Высота текста", "Граница", "Объекты", "Образец"
            };
            // Each test passes its own command name here, so each reads its own rows.
            testSet = new Common("Объекты", htmlHeaders, T_AREAS_CREATE_AREA1);

            foreach (Param item in testSet.List)
            {
                testSet.showRow();

                try
                {
                    if (item.Value["Построение"].Length != 0 && item.Value["Положение текста"].Length != 0)
                    {
                        // The same DataList is reused, and it is cleared only after source is
                        // read. Both happen before any entry for the row is queued.
                        List<string> testModel = testSet.DataList;
                        List<McObjectId> source = Test.GetIds();
                        testModel.Clear();

                        // Позиция стека.
                        Test.zoom(item.Value["Стек"].Split(';')[0]);

                        // Установка параметров построения площади.
                        string type = item.Value["Тип построения"];

                        // Each item yields either two pick entries or one typed option. For
                        // example, "<0x reference>;L" queues "s X,Y", "s X,Y{Left}" and "c
                        // L{ENTER}".
                        string[] sPoints = item.Value["Построение"].Split(';');
                        for (int i = 0; i < sPoints.Length; i++)
                        {
                            // The same "0x" test as in the first area test, folded into one
                            // condition. Because && short-circuits, sPoints[i][1] is never read on
                            // a one-character item.
                            if (sPoints[i].Length > 1 && sPoints[i][0] == '0' && sPoints[i][1] == 'x')
                            {
                                // getWorldPositionFromPoint returns an integer
                                // System.Drawing.Point, so X and Y print without decimal
                                // separators and need no comma replacement.
                                System.Drawing.Point point = Test.getWorldPositionFromPoint(sPoints[i]);
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}");
                                // Each pick is queued twice: once as a bare "s X,Y" and once with
                                // {Left} appended.
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}" + LEFT);
                            }
                            else
                            {
                                // Other items go in as typed text followed by {ENTER}. An empty
                                // item queues just "c {ENTER}".
                                testModel.Add(cStr + sPoints[i] + ENT);
                            }
                        }

                        // The text position is picked after all construction items, using the same
                        // two-entry pattern.
                        System.Drawing.Point point2 = Test.getWorldPositionFromPoint(item.Value["Положение текста"]);
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}");
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}" + LEFT);

                        // Выбор свойств.
                        string sizeText = item.Value["Высота текста"];
                        // The dialog entries from here on match the first area test: empty cells
                        // are left out and OK comes last.
                        if (sizeText.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/Edit/0/st" + sizeText);
                        }

                        string isus1 = item.Value["Текст1"];
                        if (isus1.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/1/st" + isus1);
                        }

                        string isus2 = item.Value["Текст2"];
                        if (isus2.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/0/st" + isus2);
                        }

                        string isus3 = item.Value["Текст3"];
                        if (isus3.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/2/st" + isus3);
                        }

                        if (item.Value["Граница"] == "1")
                        {
                            testModel.Add("w Площадь/#32770/0/go>Отображать границу/Button/0/bc0");
                        }
                        testModel.Add("w Площадь/#32770/0/go>ОК/Button/0/bc0");

                        // Проверка.
                        Test.ExecuteCommand("sparea1", "", testModel);
                        // handleCheck gets the pre-command ids, so the ids added by sparea1 can be
                        // told apart from the existing ones.
                        testSet.handleCheck("Объекты", item, source, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение и положение текста");
                    }
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the row, including zoom or point lookup, ends up here.
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Follows the same steps as test_T_AREAS_CREATE_AREA1, but reads the rows named
        /// T_AREAS_CREATE_AREA2 and runs sparea2.
        /// </summary>
        [CommandMethod(T_AREAS_CREATE_AREA2, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoBlockEditor)]
        public void test_T_AREAS_CREATE_AREA2()
        {
            string[] htmlHeaders = {
                "Стек", "Тип построения", "Построение", "Положение текста",
                "Текст1", "Текст2", "Текст3", "Высота текста", "Граница", "Объекты", "Образец"
            };
            testSet = new Common("Объекты", htmlHeaders, T_AREAS_CREATE_AREA2);

            foreach (Param item in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Both required cells are checked before zoom, so a skipped row does not
                    // change the view.
                    if (item.Value["Построение"].Length != 0 && item.Value["Положение текста"].Length != 0)
                    {
                        List<string> testModel = testSet.DataList;
                        List<McObjectId> source = Test.GetIds();
                        testModel.Clear();

                        // Позиция стека.
                        Test.zoom(item.Value["Стек"].Split(';')[0]);

                        // Установка параметров построения площади.
                        string type = item.Value["Тип построения"];

                        // Pick entries are queued before the dialog entries, and their order
                        // follows the order of the items in the cell.
                        string[] sPoints = item.Value["Построение"].Split(';');
                        for (int i = 0; i < sPoints.Length; i++)
                        {
                            if (sPoints[i].Length > 1 && sPoints[i][0] == '0' && sPoints[i][1] == 'x')
                            {
                                System.Drawing.Point point = Test.getWorldPositionFromPoint(sPoints[i]);
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}");
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}" + LEFT);
                            }
                            else
                            {
                                testModel.Add(cStr + sPoints[i] + ENT);
                            }
                        }

                        // The text-position cell must hold a point reference, because it goes
                        // straight to getWorldPositionFromPoint without the "0x" check.
                        System.Drawing.Point point2 = Test.getWorldPositionFromPoint(item.Value["Положение текста"]);
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}");
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}" + LEFT);

                        // Выбор свойств.
                        string sizeText = item.Value["Высота текста"];
                        // Text height goes to Edit control 0 only when the cell is not empty.
                        if (sizeText.Length != 0) { testModel.Add("w Площадь/#32770/0/go>/Edit/0/st" + sizeText); }

                        string isus1 = item.Value["Текст1"];
                        if (isus1.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/1/st" + isus1);
                        }

                        string isus2 = item.Value["Текст2"];
                        if (isus2.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/0/st" + isus2);
                        }

                        string isus3 = item.Value["Текст3"];
                        if (isus3.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/2/st" + isus3);
                        }

                        // The border click is queued only for the exact value "1".
                        if (item.Value["Граница"] == "1")
                        {
                            testModel.Add("w Площадь/#32770/0/go>Отображать границу/Button/0/bc0");
                        }
                        testModel.Add("w Площадь/#32770/0/go>ОК/Button/0/bc0");

                        // Проверка.
                        Test.ExecuteCommand("sparea2", "", testModel);
                        // The result check runs after sparea2 with the ids recorded before the
                        // row's entries were built.
                        testSet.handleCheck("Объекты", item, source, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение и положение текста");
                    }
                }
                catch (Exception ex)
                {
                    // Records the failure and lets the loop continue with the next row.
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Follows the same steps as test_T_AREAS_CREATE_AREA1, but reads the rows named
        /// T_AREAS_CREATE_AREA3 and runs sparea3.
        /// </summary>
        [CommandMethod(T_AREAS_CREATE_AREA3, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoBlockEditor)]
        public void test_T_AREAS_CREATE_AREA3()
        {
            string[] htmlHeaders = {
                "Стек", "Тип построения", "Построение", "Положение текста",
                "Текст1", "Текст2", "Текст3", "Высота текста", "Граница", "Объекты", "Образец"
            };
            testSet = new Common("Объекты", htmlHeaders, T_AREAS_CREATE_AREA3);

            foreach (Param item in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Rows that lack a construction or a text position are skipped with a
                    // notification.
                    if (item.Value["Построение"].Length != 0 && item.Value["Положение текста"].Length != 0)
                    {
                        List<string> testModel = testSet.DataList;
                        List<McObjectId> source = Test.GetIds();
                        testModel.Clear();

                        // Позиция стека.
                        Test.zoom(item.Value["Стек"].Split(';')[0]);

                        // Установка параметров построения площади.
                        string type = item.Value["Тип построения"];

                        // An item without the "0x" prefix is typed as an option followed by
                        // {ENTER}.
                        string[] sPoints = item.Value["Построение"].Split(';');
                        for (int i = 0; i < sPoints.Length; i++)
                        {
                            if (sPoints[i].Length > 1 && sPoints[i][0] == '0' && sPoints[i][1] == 'x')
                            {
                                System.Drawing.Point point = Test.getWorldPositionFromPoint(sPoints[i]);
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}");
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}" + LEFT);
                            }
                            else
                            {
                                testModel.Add(cStr + sPoints[i] + ENT);
                            }
                        }

                        // The text position is queued after all construction entries, as two pick
                        // entries.
                        System.Drawing.Point point2 = Test.getWorldPositionFromPoint(item.Value["Положение текста"]);
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}");
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}" + LEFT);

                        // Выбор свойств.
                        string sizeText = item.Value["Высота текста"];
                        if (sizeText.Length != 0) { testModel.Add("w Площадь/#32770/0/go>/Edit/0/st" + sizeText); }

                        string isus1 = item.Value["Текст1"];
                        if (isus1.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/1/st" + isus1);
                        }

                        string isus2 = item.Value["Текст2"];
                        if (isus2.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/0/st" + isus2);
                        }

                        string isus3 = item.Value["Текст3"];
                        if (isus3.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/2/st" + isus3);
                        }

                        if (item.Value["Граница"] == "1")
                        {
                            testModel.Add("w Площадь/#32770/0/go>Отображать границу/Button/0/bc0");
                        }
                        // OK is the final entry before sparea3 runs.
                        testModel.Add("w Площадь/#32770/0/go>ОК/Button/0/bc0");

                        // Проверка.
                        Test.ExecuteCommand("sparea3", "", testModel);
                        testSet.handleCheck("Объекты", item, source, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение и положение текста");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are recorded for the row and the loop goes on.
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Follows the same steps as test_T_AREAS_CREATE_AREA1, but reads the rows named
        /// T_AREAS_CREATE_AREA4 and runs sparea4.
        /// </summary>
        [CommandMethod(T_AREAS_CREATE_AREA4, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoBlockEditor)]
        public void test_T_AREAS_CREATE_AREA4()
        {
            string[] htmlHeaders = {
                "Стек", "Тип построения", "Построение", "Положение текста",
                "Текст1", "Текст2", "Текст3", "Высота текста", "Граница", "Объекты", "Образец"
            };
            testSet = new Common("Объекты", htmlHeaders, T_AREAS_CREATE_AREA4);

            foreach (Param item in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // Only rows with both required cells filled reach the command.
                    if (item.Value["Построение"].Length != 0 && item.Value["Положение текста"].Length != 0)
                    {
                        List<string> testModel = testSet.DataList;
                        List<McObjectId> source = Test.GetIds();
                        testModel.Clear();

                        // Позиция стека.
                        Test.zoom(item.Value["Стек"].Split(';')[0]);

                        // Установка параметров построения площади.
                        string type = item.Value["Тип построения"];

                        // Each "0x" item becomes a pair of pick entries; any other item becomes a
                        // typed option.
                        string[] sPoints = item.Value["Построение"].Split(';');
                        for (int i = 0; i < sPoints.Length; i++)
                        {
                            if (sPoints[i].Length > 1 && sPoints[i][0] == '0' && sPoints[i][1] == 'x')
                            {
                                System.Drawing.Point point = Test.getWorldPositionFromPoint(sPoints[i]);
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}");
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}" + LEFT);
                            }
                            else
                            {
                                testModel.Add(cStr + sPoints[i] + ENT);
                            }
                        }

                        // The last pick in the list is the text position.
                        System.Drawing.Point point2 = Test.getWorldPositionFromPoint(item.Value["Положение текста"]);
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}");
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}" + LEFT);

                        // Выбор свойств.
                        string sizeText = item.Value["Высота текста"];
                        if (sizeText.Length != 0) { testModel.Add("w Площадь/#32770/0/go>/Edit/0/st" + sizeText); }

                        string isus1 = item.Value["Текст1"];
                        if (isus1.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/1/st" + isus1);
                        }

                        string isus2 = item.Value["Текст2"];
                        if (isus2.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/0/st" + isus2);
                        }

                        string isus3 = item.Value["Текст3"];
                        if (isus3.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/2/st" + isus3);
                        }

                        // The border option is clicked only when the cell is exactly "1".
                        if (item.Value["Граница"] == "1")
                        {
                            testModel.Add("w Площадь/#32770/0/go>Отображать границу/Button/0/bc0");
                        }
                        testModel.Add("w Площадь/#32770/0/go>ОК/Button/0/bc0");

                        // Проверка.
                        Test.ExecuteCommand("sparea4", "", testModel);
                        // Compares the result of sparea4 against the ids recorded before it ran.
                        testSet.handleCheck("Объекты", item, source, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение и положение текста");
                    }
                }
                catch (Exception ex)
                {
                    // Records the failure for this row only.
                    testSet.falseTestRun(ex);
                }
            }
            testSet.testCheck();
        }

        /// <summary>
        /// Follows the same steps as test_T_AREAS_CREATE_AREA1, but reads the rows named
        /// T_AREAS_CREATE_AREA5 and runs sparea5.
        /// </summary>
        [CommandMethod(T_AREAS_CREATE_AREA5, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoBlockEditor)]
        public void test_T_AREAS_CREATE_AREA5()
        {
            string[] htmlHeaders = {
                "Стек", "Тип построения", "Построение", "Положение текста",
                "Текст1", "Текст2", "Текст3", "Высота текста", "Граница", "Объекты", "Образец"
            };
            testSet = new Common("Объекты", htmlHeaders, T_AREAS_CREATE_AREA5);

            foreach (Param item in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The row is skipped with a notification when either required cell is empty.
                    if (item.Value["Построение"].Length != 0 && item.Value["Положение текста"].Length != 0)
                    {
                        List<string> testModel = testSet.DataList;
                        List<McObjectId> source = Test.GetIds();
                        testModel.Clear();

                        // Позиция стека.
                        Test.zoom(item.Value["Стек"].Split(';')[0]);

                        // Установка параметров построения площади.
                        string type = item.Value["Тип построения"];

                        // A trailing ';' in the cell produces an empty item, which is queued as "c
                        // {ENTER}".
                        string[] sPoints = item.Value["Построение"].Split(';');
                        for (int i = 0; i < sPoints.Length; i++)
                        {
                            if (sPoints[i].Length > 1 && sPoints[i][0] == '0' && sPoints[i][1] == 'x')
                            {
                                System.Drawing.Point point = Test.getWorldPositionFromPoint(sPoints[i]);
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}");
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}" + LEFT);
                            }
                            else
                            {
                                testModel.Add(cStr + sPoints[i] + ENT);
                            }
                        }

                        // The text position is entered as two pick entries after the construction.
                        System.Drawing.Point point2 = Test.getWorldPositionFromPoint(item.Value["Положение текста"]);
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}");
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}" + LEFT);

                        // Выбор свойств.
                        string sizeText = item.Value["Высота текста"];
                        if (sizeText.Length != 0) { testModel.Add("w Площадь/#32770/0/go>/Edit/0/st" + sizeText); }

                        string isus1 = item.Value["Текст1"];
                        if (isus1.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/1/st" + isus1);
                        }

                        string isus2 = item.Value["Текст2"];
                        if (isus2.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/0/st" + isus2);
                        }

                        string isus3 = item.Value["Текст3"];
                        if (isus3.Length != 0)
                        {
                            testModel.Add("w Площадь/#32770/0/go>/RichEdit20W/2/st" + isus3);
                        }

                        if (item.Value["Граница"] == "1")
                        {
                            testModel.Add("w Площадь/#32770/0/go>Отображать границу/Button/0/bc0");
                        }
                        // OK is queued after the border option and the text fields.
                        testModel.Add("w Площадь/#32770/0/go>ОК/Button/0/bc0");

                        // Проверка.
                        Test.ExecuteCommand("sparea5", "", testModel);
                        // Checks the result of sparea5 against the ids recorded before the
                        // command.
                        testSet.handleCheck("Объекты", item, source, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение и положение текста");
                    }
                }
                catch (Exception ex)
                {
                    testSet.falseTestRun(ex);
                }
            }
            // Runs once all rows are done.
            testSet.testCheck();
        }



        /// <summary>
        /// Builds a room through spquarters. Unlike the area tests, the Форма помещения dialog
        /// entries, ending with OK, are queued first, and the construction picks and the
        /// text-position pick follow them.
        /// </summary>
        [CommandMethod(T_AREAS_CREATE_quarters, CommandFlags.UsePickSet | CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoBlockEditor)]
        public void test_T_AREAS_CREATE_quarters()
        {
            string[] htmlHeaders = {
                "Стек", "Маркер", "Тип построения", "Построение", "Положение текста", "Категория помещения", "Номер", "Имя",
                "Высота", "Тип пола", "Толщина штукатурки", "Тип потолка", "Дополнительно", "Граница", "Объекты", "Образец"
            };
            // The column list differs from the area tests; the cells used here are read by name
            // below.
            testSet = new Common("Объекты", htmlHeaders, T_AREAS_CREATE_quarters);

            foreach (Param item in testSet.List)
            {
                testSet.showRow();

                try
                {
                    // The row goes on only when both the construction cell and the text-position
                    // cell are filled.
                    if (item.Value["Построение"].Length != 0 && item.Value["Положение текста"].Length != 0)
                    {
                        List<string> testModel = testSet.DataList;
                        List<McObjectId> source = Test.GetIds();
                        // Clears the shared DataList after recording source, as in the area tests.
                        testModel.Clear();

                        // Позиция стека.
                        Test.zoom(item.Value["Стек"].Split(';')[0]);

                        // Установка параметров построения площади.

                        string number = item.Value["Номер"];
                        // Unlike the area tests, every field is written even when its cell is
                        // empty, which sends "st" with no text. RichEdit20W controls 1 to 7
                        // receive Номер, Имя, Высота, Тип пола, Толщина штукатурки, Тип потолка
                        // and Дополнительно, in that order.
                        testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/1/st" + number);

                        string name = item.Value["Имя"];
                        testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/2/st" + name);

                        string height = item.Value["Высота"];
                        testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/3/st" + height);

                        string needleFloor = item.Value["Тип пола"];
                        testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/4/st" + needleFloor);

                        string depthPlaster = item.Value["Толщина штукатурки"];
                        testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/5/st" + depthPlaster);

                        string needleCeiling = item.Value["Тип потолка"];
                        testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/6/st" + needleCeiling);

                        string additionally = item.Value["Дополнительно"];
                        testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/7/st" + additionally);


                        string category = item.Value["Категория помещения"];
                        // The four known categories each click their own button. Any other value,
                        // including an empty cell, clicks "Другой" and then writes the value into
                        // RichEdit20W control 0, so "Склад" produces both entries.
                        switch (category)
                        {
                            case "Служебное":
                                testModel.Add("w Форма помещения/#32770/0/go>Служебное/Button/0/bc0");
                                break;
                            case "Жилое":
                                testModel.Add("w Форма помещения/#32770/0/go>Жилое/Button/0/bc0");
                                break;
                            case "Бытовое":
                                testModel.Add("w Форма помещения/#32770/0/go>Бытовое/Button/0/bc0");
                                break;
                            case "Офисное":
                                testModel.Add("w Форма помещения/#32770/0/go>Офисное/Button/0/bc0");
                                break;
                            default:
                                testModel.Add("w Форма помещения/#32770/0/go>Другой/Button/0/bc0");
                                testModel.Add("w Форма помещения/#32770/0/go>/RichEdit20W/0/st" + category);
                                break;
                        }

                        // The border option is clicked only for the exact value "1".
                        if (item.Value["Граница"] == "1")
                        {
                            testModel.Add("w Форма помещения/#32770/0/go>Отображать границу/Button/0/bc0");
                        }
                        // OK is queued before any construction entry, so every dialog entry comes
                        // ahead of the picks.
                        testModel.Add("w Форма помещения/#32770/0/go>ОК/Button/0/bc0");

                        // Construction items are queued as in the area tests: "0x" items as two
                        // picks, other items as typed options with {ENTER}.
                        string[] sPoints = item.Value["Построение"].Split(';');
                        for (int i = 0; i < sPoints.Length; i++)
                        {
                            if (sPoints[i].Length > 1 && sPoints[i][0] == '0' && sPoints[i][1] == 'x')
                            {
                                System.Drawing.Point point = Test.getWorldPositionFromPoint(sPoints[i]);
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}");
                                testModel.Add(sStr + $"{point.X}" + "," + $"{point.Y}" + LEFT);
                            }
                            else
                            {
                                testModel.Add(cStr + sPoints[i] + ENT);
                            }
                        }

                        // The text-position pick is the last entry queued before spquarters runs.
                        System.Drawing.Point point2 = Test.getWorldPositionFromPoint(item.Value["Положение текста"]);
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}");
                        testModel.Add(sStr + $"{point2.X}" + "," + $"{point2.Y}" + LEFT);

                        // Проверка.
                        Test.ExecuteCommand("spquarters", "", testModel);
                        // Checks the result of spquarters against the ids recorded before the row
                        // was run.
                        testSet.handleCheck("Объекты", item, source, 1);
                    }
                    else
                    {
                        McContext.ShowNotification("Не указаны построение и положение текста");
                    }
                }
                catch (Exception ex)
                {
                    // Records the failure for this row, and the loop continues with the next one.
                    testSet.falseTestRun(ex);
                }
            }
            // Runs after every row, whether it passed, failed or was skipped.
            testSet.testCheck();
        }
    }
}
