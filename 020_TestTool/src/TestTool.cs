/*
 * Registers console commands for automated drawing tests. Most commands are bound to several names
 * (TESTTOOL_, TEST_ and T_ prefixes) that all run the same method. Arguments come from InputJig
 * text prompts. The commands then inspect or select objects by handle, erase objects or table rows
 * marked with Test.trueColor or Test.falseColor, open, save and close documents, compare geometry,
 * or run external actions. Shared state lives in the static Test class: the marker colours, the
 * listBefore/listAfter id lists and the debug flag. Results go back through
 * Test.testSuccess/testError, notifications or a registry value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Mc3D;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Symbols;
using Pelvira.Geometry;
using Pelvira.GraphicsInterface;
using Pelvira.Symbols.Tables;
using Pelvira.ObjectService.Shell;
using Pelvira.Statistics;
using Pelvira.Statistics.Base;
using Pelvira.Statistics.Fields;
using Pelvira.Statistics.Rows;
using Pelvira.PluginsPacks;
using Pelvira.InformationSystemServices;
using Pelvira.InformationSystemServices.Data;
using Pelvira.AXModel;


namespace TestTool
{
    /// <summary>
    /// Implements IExtensionApplication, so the host calls Initialize and Terminate, and each
    /// CommandMethod attribute below binds a console command name to the method under it; the class
    /// keeps no fields of its own.
    /// </summary>
    [ContainsCommands]
    class TestTool : IExtensionApplication
    {
        /// <summary>
        /// Runs when the module is loaded. It prints a banner and passes the text "register
        /// prj_snapshot" to McContext.SendObject; it prepares no state for the commands.
        /// </summary>
        public void Initialize()
        {
            McContext.ShowNotification("\r\nTESTTOOL INITIALIZE\r\n");
            McContext.SendObject("register prj_snapshot");
        }
        /// <summary>
        /// Nothing to release: the class holds no fields, and the Test helpers are static.
        /// </summary>
        public void Terminate()
        {
        }

        /// <summary>
        /// Prints the help list of commands and their meanings. The text is typed by hand and not
        /// built from the attributes, so a new or renamed command needs its own line added here.
        /// </summary>
        [CommandMethod("TESTTOOL", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test000()
        {
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_GET_HANDLE - Получить хендл выбранного объекта");
            McContext.ShowNotification("T_GET_TYPE - Получить тип выбранного объекта");
            McContext.ShowNotification("T_GET_COLOR - Получить цвет объекта");
            McContext.ShowNotification("T_GET_PARAMS - получение списка всех параметров объекта");
            McContext.ShowNotification("T_SELECT handle1[,handle2[...]] добавление указанных объектов в селекцию");
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_DEL_FALSE_OBJECTS - удалить объекты с falsecolor");// T_DEL_FALSE_OBJECTS
            McContext.ShowNotification("T_DEL_TRUE_OBJECTS - удалить объекты с truecolor");// T_DEL_TRUE_OBJECTS
            McContext.ShowNotification("T_DEL_FALSE_ROWSTABLE - удалить из тестовой таблицы строки с falsecolor");// T_DEL_FALSE_ROWSTABLE
            McContext.ShowNotification("T_DEL_TRUE_ROWSTABLE - удалить из тестовой таблицы строки с truecolor");// T_DEL_TRUE_ROWSTABLE
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_CLOSEACTIVE - закрывает активный документ");// T_CLOSEACTIVE
            McContext.ShowNotification("T_CLOSEALL - закрывает все чертежи и добавляет новый пустой");// T_CLOSEALL
            McContext.ShowNotification("T_SAVE - сохраняет чертеж");// T_SAVE
            McContext.ShowNotification("T_OPEN - открывает чертеж");// T_OPEN
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_CLEAR_COLOR_STYLE - очистка всех объектов от truecolor и falsecolor");// T_CLEAR_COLOR_STYLE
            McContext.ShowNotification("T_COMPARE - сравнение двух объектов на геометрию");// T_COMPARE
            McContext.ShowNotification("T_WINACTION - действие с формами, должно быть убрано и оформлено внешней утилитой");// T_WINACTION
            McContext.ShowNotification("T_EXEC - вызов внешней утилиты");// T_EXEC
            McContext.ShowNotification("T_LOADTESTTABLE - загрузка тестовой таблицы, если записи существуют, они не перезаписываются");// T_LOADTESTTABLE
            McContext.ShowNotification("T_SETOPTION - устанавливает новое значение из параметров оформления, запрашивает индекс параметра и значение. Индекcы(id) параметров можно посмотреть в AppOptions.xml");// T_SETOPTION paramindex value
            McContext.ShowNotification("T_GETTESTROWS количество строк в тестовых таблицах данных");// T_GETTESTROWS
            McContext.ShowNotification("T_DEBUGON включить режим отладки");// T_DEBUGON
            McContext.ShowNotification("T_DEBUGOFF выключить режим отладки");// T_DEBUGOFF
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_SET_TEST_RES принудительно установить результат выполнения теста");// T_SET_TEST_RES
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_DELETE_TEMP_FILE - удалить файл с заданным именем во временном каталоге");
        }
        /// <summary>
        /// Lets a script force the test outcome. Any non-zero integer means success; anything else
        /// means error.
        /// </summary>
        [CommandMethod("TESTTOOL_SET_TEST_RES", CommandFlags.IsolateAll)]
        [CommandMethod("T_SET_TEST_RES", CommandFlags.IsolateAll)]
        public void cmd_TESTTOOL_SET_TEST_RES()
        {
            InputJig inputJig = new InputJig();
            string res = inputJig.GetText("Specify test result");
            int intres = 0;

            // A null or empty answer skips parsing and leaves intres at 0. A failed TryParse sets
            // the out value to 0, and the line below sets it to 0 again.
            if (res != null && res.Length > 0)
            {
                if (!Int32.TryParse(res, out intres))
                {
                    intres = 0;
                }
            }

            // Worked cases: "1" or "-5" call testSuccess; "", "abc" and "0" call testError. The
            // early return keeps testSuccess from running after an error.
            if (intres == 0)
            {
                Test.testError();
                return;
            }

            Test.testSuccess();
        }

        /// <summary>
        /// Выделить объекты
        /// </summary>
        [CommandMethod("TESTTOOL_SELECT", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_SELECT", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void cmd_TESTTOOL_SELECT()
        {
            // Inverse of T_GET_HANDLE: it takes the handle text that command prints and adds each
            // object found to the current selection, without clearing what is already selected.
            InputJig inputJig = new InputJig();
            string handlesStr = inputJig.GetText("Specify handles of objects to select");

            if (handlesStr != null && handlesStr.Length > 0)
            {
                // Spaces and commas both separate handles. "0x1A, 2F0h" splits into "0x1A", "" and
                // "2F0h"; the empty piece fails to parse and is skipped.
                foreach (string handle in handlesStr.Split(new char[] { ' ', ',' }))
                {
                    long longHandle = 0;
                    string str = handle;
                    System.Globalization.NumberStyles numbert = System.Globalization.NumberStyles.None;

                    // Two hex forms are accepted: a leading "0x" ("0x1A" gives 26) or a trailing
                    // "h" ("1Ah" gives 26). The prefix check is case-sensitive, so "0X1A" falls
                    // through to decimal parsing and fails. Any other text is read as a decimal
                    // integer.
                    if (str.StartsWith("0x"))
                    {
                        numbert = System.Globalization.NumberStyles.HexNumber;
                        str = str.Substring(2);
                    }
                    else if (str.EndsWith("h"))
                    {
                        numbert = System.Globalization.NumberStyles.HexNumber;
                        str = str.Substring(0, str.Length - 1);
                    }
                    else
                        numbert = System.Globalization.NumberStyles.Integer;

                    // InvariantCulture keeps parsing independent of the system locale. Text that
                    // does not parse is ignored silently, with no message.
                    if (Int64.TryParse(str, numbert, System.Globalization.CultureInfo.InvariantCulture, out longHandle))
                    {
                        McObjectId id = McObjectId.FromHandle(longHandle);

                        // A handle that maps to no object yields a null id and is not added to the
                        // selection.
                        if (!id.IsNull)
                        {
                            McObjectManager.SelectionSet.AddToSelection(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints the handle of each picked object in the "0x" + uppercase hex form, e.g. 255
        /// becomes "0xFF", which T_SELECT accepts back.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_HANDLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_GET_HANDLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_GET_HANDLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test001()
        {
            foreach (McObjectId id in McObjectManager.SelectObjects("Выберите объект"))
            {
                McDbEntity ent = id.GetObjectOfType<McDbEntity>();
                long handle = 0;
                McObjectId database = McObjectId.Null;
                // ToHandle fills both ref arguments. Only the handle is printed; the database id
                // is discarded.
                ent.ID.ToHandle(ref handle, ref database);
                McContext.ShowNotification("0x" + handle.ToString("X"));
            }
        }



        /// <summary>
        /// Prints the runtime .NET type of each picked object. Type.ToString gives the
        /// namespace-qualified name, which helps tell related Pelvira classes apart.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_TYPE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_GET_TYPE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_GET_TYPE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test002()
        {
            foreach (McObjectId id in McObjectManager.SelectObjects("Выберите объект"))
            {
                McContext.ShowNotification(id.GetObject().GetType().ToString());
            }
        }

        /// <summary>
        /// Prints each picked entity's colour as the integer returned by ToArgb. These are the
        /// values to use when checking objects against Test.trueColor and Test.falseColor.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_COLOR", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_GET_COLOR", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_GET_COLOR", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test003()
        {
            foreach (McObjectId id in McObjectManager.SelectObjects("Выберите объект"))
            {
                McDbEntity ent = id.GetObjectOfType<McDbEntity>();
                
                McContext.ShowNotification("intARGB:" + ent.Color.ToArgb().ToString());
            }
        }

        /// <summary>
        /// Dumps every property group of the first object in the current selection; it does not
        /// prompt for a pick.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_PARAMS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_GET_PARAMS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_GET_PARAMS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test004()
        {
            List<McObjectId> ids = McObjectManager.SelectionSet.CurrentSelection;

            // The current selection is set again, and only a non-zero result counts as having an
            // object. Only ids[0] is examined even when more objects are selected.
            if (McObjectManager.SelectionSet.SetSelection(ids) != 0)
            {
                McDbObject dbObject = ids[0].GetObjectOfType<McDbObject>();

                if (dbObject != null)
                {
                    // Walks every value of the PropertyType enum. A group that returns null is
                    // reported and skipped, so the loop still reaches the remaining groups.
                    foreach (McProperties.PropertyType pt in Enum.GetValues(typeof(McProperties.PropertyType)))
                    {                        
                        McContext.ShowNotification(">>" + pt.ToString());
                        McProperties props = dbObject.GetProperties(pt);
                        if (props != null) 
                        {
                            foreach (McProperty mcProp in props.GetProps())
                            {
                                // Each line shows DisplayName(Name-type)value. When PropertyType
                                // is null the ?. yields null, and string concatenation turns it
                                // into an empty string.
                                McContext.ShowNotification(mcProp.DisplayName + "(" + mcProp.Name + "-" + mcProp.PropertyType?.ToString() + ")" + mcProp.GetValue().ToString());
                            }
                        }
                        else
                            McContext.ShowNotification("Не получили параметры");
                    }

                    McContext.ShowNotification("Готово");
                }
                else
                    McContext.ShowNotification("Объект не DB");
            }
            else
                McContext.ShowNotification("Нет объекта");
        }

        /// <summary>
        /// Erases every entity returned by Test.GetIds() whose colour equals Test.falseColor, i.e.
        /// objects a test marked as failed. T_DEL_TRUE_OBJECTS below is the same with trueColor.
        /// </summary>
        [CommandMethod("TESTTOOL_DEL_FALSE_OBJECTS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_DEL_FALSE_OBJECTS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_DEL_FALSE_OBJECTS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test005()
        {
            foreach (var id in Test.GetIds())
            {
                McDbEntity ent = id.GetObjectOfType<McDbEntity>();
                // Equality is exact, so an entity whose colour is only close to the marker stays.
                if (ent.Color == Test.falseColor)
                {
                    ent.Erase();
                }
            }
        }

        [CommandMethod("TESTTOOL_DEL_TRUE_OBJECTS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_DEL_TRUE_OBJECTS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_DEL_TRUE_OBJECTS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test006()
        {
            foreach (var id in Test.GetIds())
            {
                McDbEntity ent = id.GetObjectOfType<McDbEntity>();
                if (ent.Color == Test.trueColor)
                {
                    ent.Erase();
                }
            }
        }

        /// <summary>
        /// Removes from the TEST tables every data row in which at least one cell is filled with
        /// Test.falseColor.
        /// </summary>
        [CommandMethod("TESTTOOL_DEL_FALSE_ROWSTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_DEL_FALSE_ROWSTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_DEL_FALSE_ROWSTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test007()
        {
            foreach (var id in Test.GetIds(McTable.TypeID, "TEST"))
            {
                McTable t = id.GetObjectOfType<McTable>();
                // The loop walks backwards so that deleting row i does not shift rows not yet
                // checked. It stops before row 0, so row 0 is never checked or deleted. Example:
                // with rows 0 to 3, where rows 1 and 3 are marked, row 3 is deleted, row 2 is
                // kept, row 1 is deleted, and rows 0 and 2 remain.
                for (int i = t.Rows.Count - 1; i > 0; i--)
                {
                    bool delFlag = false;
                    for (int j = 0; j < t.Columns.Count; j++)
                    {
                        // The inner loop does not break on a match; it scans every column, and the
                        // row is deleted once after the scan.
                        if (t.Rows[i].Cells[j].FillColor == Test.falseColor)
                        {
                            delFlag = true;
                        }
                    }
                    if (delFlag)
                    {
                        t.Rows.Delete(i);
                    }
                }
            }           
        }

        /// <summary>
        /// Mirror of T_DEL_FALSE_ROWSTABLE for Test.trueColor: same backward walk, and row 0 is
        /// kept as well.
        /// </summary>
        [CommandMethod("TESTTOOL_DEL_TRUE_ROWSTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_DEL_TRUE_ROWSTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_DEL_TRUE_ROWSTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test008()
        {
            foreach (var id in Test.GetIds(McTable.TypeID, "TEST"))
            {
                McTable t = id.GetObjectOfType<McTable>();
                for (int i = t.Rows.Count - 1; i > 0; i--)
                {
                    bool delFlag = false;
                    for (int j = 0; j < t.Columns.Count; j++)
                    {
                        // A single cell with trueColor marks the whole row.
                        if (t.Rows[i].Cells[j].FillColor == Test.trueColor)
                        {
                            delFlag = true;
                        }
                    }
                    if (delFlag)
                    {
                        t.Rows.Delete(i);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces all open drawings with one new empty drawing.
        /// </summary>
        [CommandMethod("TESTTOOL_CLOSEALL", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_CLOSEALL", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_CLOSEALL", CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test009()
        {
            // The document list is taken before the new drawing is created. This keeps the new
            // drawing out of the list being closed, so one document stays open.
            var closeDocs = McDocumentsManager.GetDocuments();
            McDocumentsManager.CreateDocument();
            foreach (var doc in closeDocs)
            {
                doc.Close();
            }
        }

        /// <summary>
        /// Closes the active document if there is one; with no active document it does nothing.
        /// </summary>
        [CommandMethod("TESTTOOL_CLOSEACTIVE", CommandFlags.IsolateAll)]
        [CommandMethod("T_CLOSEACTIVE", CommandFlags.IsolateAll)]
        public void testCloseActive()
        {
            var doc = McDocumentsManager.GetActiveDoc();
            if(doc != null)
            {
                doc.Close();
            }            
        }

        /// <summary>
        /// Saves the active document under the path typed at the prompt.
        /// </summary>
        [CommandMethod("TESTTOOL_SAVE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_SAVE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_SAVE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test010()
        {
            InputJig inputJig = new InputJig();
            string pathfile = inputJig.GetText("Сохранить как:");
            McDocument doc = McDocumentsManager.GetActiveDoc();
            // An empty answer saves nothing and changes no file.
            if (pathfile.Length > 0)
            {
                doc.SaveAs(pathfile);
            }
        }

        /// <summary>
        /// Opens the drawing at the typed path and reports the outcome to the test run.
        /// </summary>
        [CommandMethod("TESTTOOL_OPEN", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_OPEN", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_OPEN", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test011()
        {
            // Any exception from the prompt or from OpenDocument is caught and turned into
            // Test.testError; without one, testSuccess is reported.
            try
            {
                InputJig inputJig = new InputJig();
                string pathfile = inputJig.GetText("Путь к файлу:", true);

                var doc = McDocumentsManager.GetActiveDoc();

                doc = McDocumentsManager.OpenDocument(pathfile, true);

                Test.testSuccess();
            }
            catch
            {
                Test.testError();
            }
        }

        /// <summary>
        /// Delegates to Test.ClearColorStyle, which the help text describes as clearing true/false
        /// colours from all objects.
        /// </summary>
        [CommandMethod("TESTTOOL_CLEAR_COLOR_STYLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_CLEAR_COLOR_STYLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_CLEAR_COLOR_STYLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test012()
        {
            Test.ClearColorStyle();
        }

        /// <summary>
        /// Compares the geometry of exactly two picked objects and prints whether they are equal.
        /// Each object is first turned into a list of EntityGeometry: groups and block references
        /// on layer "Test" are expanded by CommonTests, and any other entity uses its
        /// GeometryCache.
        /// </summary>
        [CommandMethod("TESTTOOL_COMPARE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_COMPARE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_COMPARE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test013()
        {
            McObjectId[] ids = McObjectManager.SelectObjects("Выберите 2 объекта");
            if(ids.Length == 2)
            {
                List<EntityGeometry> g1 = new List<EntityGeometry>();
                List<EntityGeometry> g2 = new List<EntityGeometry>();

                var ent = ids[0].GetObjectOfType<McEntity>();
                // The && operators short-circuit, so DbEntity.Layer is read only after the type
                // test passes. A group or block reference on another layer falls to the McEntity
                // branch and uses its own GeometryCache.
                if (ids[0].IdentifiesObjectOfType<McGroup>() && ent.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("1 объект группа");
                    g1 = CommonTests.getEntityGeometryFromGroup(ids[0].GetObjectOfType<McGroup>());
                }
                else if (ids[0].IdentifiesObjectOfType<McBlockRef>() && ent.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("1 объект блок");
                    g1 = CommonTests.getEntityGeometryFromBlock(ids[0].GetObjectOfType<McBlockRef>());
                }else if (ids[0].IdentifiesObjectOfType<McEntity>())
                {
                    McContext.ShowNotification("1 объект сущность");
                    g1 = ids[0].GetObjectOfType<McEntity>().GeometryCache;
                }
                else
                {
                    McContext.ShowNotification("Не определен тип 1 объекта");
                }

                ent = ids[1].GetObjectOfType<McEntity>();
                if (ids[1].IdentifiesObjectOfType<McGroup>() && ent.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("2 объект группа");
                    g2 = CommonTests.getEntityGeometryFromGroup(ids[1].GetObjectOfType<McGroup>());
                }
                else if (ids[1].IdentifiesObjectOfType<McBlockRef>() && ent.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("2 объект блок");
                    g2 = CommonTests.getEntityGeometryFromBlock(ids[1].GetObjectOfType<McBlockRef>());
                }else if (ids[1].IdentifiesObjectOfType<McEntity>())
                {
                    McContext.ShowNotification("2 объект сущность");
                    g2 = ids[1].GetObjectOfType<McEntity>().GeometryCache;
                }else
                {
                    McContext.ShowNotification("Не определен тип 2 объекта");
                }

                McContext.ShowNotification("Далее");

                // An empty list on either side, including an object of unknown type whose list
                // stays empty, ends the check before any counts are compared.
                if (g1.Count > 0 && g2.Count > 0)
                {
                    McContext.ShowNotification("Списки не пустые");
                    if (g1.Count == g2.Count)
                    {
                        McContext.ShowNotification("Количество элементов совпадает");
                        // The minimum point of each list is computed once. It is passed along with
                        // every geometry pair, so each Compare helper receives both sets'
                        // reference points.
                        var shift1 = CommonTests.getMinPoint(g1);
                        var shift2 = CommonTests.getMinPoint(g2);

                        var allMatched = true;
                        // For each geometry in g1, the loop looks for any g2 entry of the same
                        // kind that compares equal. Matching is not one-to-one: two equal lines in
                        // g1 may both match one line in g2. Equal counts are the only check on the
                        // g2 side.
                        foreach (EntityGeometry eg1 in g1)
                        {
                            var matchFound = false;
                            foreach (EntityGeometry eg2 in g2)
                            {
                                // Point geometries match any other point geometry without their
                                // positions being compared.
                                if (eg1.GeometryType == EntityGeometry.McGeometryType.kPointGeom && eg2.GeometryType == EntityGeometry.McGeometryType.kPointGeom)
                                {
                                    matchFound = true;
                                }
                                if (eg1.GeometryType == EntityGeometry.McGeometryType.kCircularArcGeom && eg2.GeometryType == EntityGeometry.McGeometryType.kCircularArcGeom && CommonTests.CompareCircArc(eg1.CircArc, shift1, eg2.CircArc, shift2))
                                {
                                    matchFound = true;
                                }
                                if (eg1.GeometryType == EntityGeometry.McGeometryType.kLineSegGeom && eg2.GeometryType == EntityGeometry.McGeometryType.kLineSegGeom && CommonTests.CompareLine(eg1.LineSeg, shift1, eg2.LineSeg, shift2))
                                {
                                    matchFound = true;
                                }
                                if (eg1.GeometryType == EntityGeometry.McGeometryType.kEllipticalArcGeom && eg2.GeometryType == EntityGeometry.McGeometryType.kEllipticalArcGeom && CommonTests.CompareEllipArc(eg1.EllipArc, shift1, eg2.EllipArc, shift2))
                                {
                                    matchFound = true;
                                }
                                if (eg1.GeometryType == EntityGeometry.McGeometryType.kPolylineGeom && eg2.GeometryType == EntityGeometry.McGeometryType.kPolylineGeom && CommonTests.ComparePolyLine(eg1.Polyline, shift1, eg2.Polyline, shift2))
                                {
                                    matchFound = true;
                                }
                                if (eg1.GeometryType == EntityGeometry.McGeometryType.kTextGeom && eg2.GeometryType == EntityGeometry.McGeometryType.kTextGeom && CommonTests.CompareTextGeom(eg1.Text, shift1, eg2.Text, shift2))
                                {
                                    matchFound = true;
                                }
                            }
                            // Once one g1 element finds no partner, allMatched becomes false and
                            // is never set back. Example: g1 holds a line and an arc, and g2 holds
                            // a matching line and a point; the arc finds nothing, so the result is
                            // "not equal".
                            if (!matchFound)
                            {
                                allMatched = matchFound;
                            }
                        }

                        if (allMatched)
                        {
                            McContext.ShowNotification("Объекты равны");
                        }
                        else
                        {
                            McContext.ShowNotification("Объекты не равны");
                        }
                    }
                    else
                    {
                        McContext.ShowNotification("Не совпадает количество сущностей объектов");
                    }
                }
                else
                {
                    McContext.ShowNotification("Один из объектов пустой");
                }
            }
            else
            {
                McContext.ShowNotification("Не 2 объекта");
            }
        }

        /// <summary>
        /// Passes the typed action text unchanged to Windows.winAction. An empty answer does
        /// nothing.
        /// </summary>
        [CommandMethod("TESTTOOL_WINACTION", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_WINACTION", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_WINACTION", CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test014()
        {
            InputJig inputJig = new InputJig();
            string action = inputJig.GetText("Введите действие в форме:");
            if (action.Length > 0)
            {
                Windows.winAction(action);
            }
        }

        /// <summary>
        /// Runs the typed text as a cmd.exe command line and waits until it ends.
        /// </summary>
        [CommandMethod("TESTTOOL_EXEC", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_EXEC", CommandFlags.Modal|CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_EXEC", CommandFlags.Modal | CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test015()
        {
            InputJig inputJig = new InputJig();
            string exec = inputJig.GetText("Введите параметры:");
            if (exec.Length > 0)
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo();

                processStartInfo.FileName = "cmd.exe";
                // "/c" makes cmd run the typed line and then exit. WaitForExit blocks the command
                // until it finishes. Output is redirected and read to its end, so a full pipe
                // cannot block cmd.
                processStartInfo.Arguments = "/c " + exec;

                processStartInfo.RedirectStandardOutput = true;
                // UseShellExecute must be false for .NET to allow RedirectStandardOutput. The
                // captured output is read and then discarded.
                processStartInfo.UseShellExecute = false;
                
                Process process = Process.Start(processStartInfo);
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Prepares the Test state, then loads a test table from a file using the given
        /// ';'-separated column list.
        /// </summary>
        [CommandMethod("TESTTOOL_LOADTESTTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_LOADTESTTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_LOADTESTTABLE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test016()
        {
            // Test.Initialize runs before the prompts, so it runs even when the user then enters
            // an empty path or empty columns.
            Test.Initialize();

            InputJig inputJig = new InputJig();
            string pathfile = inputJig.GetText("Укажите путь к файлу");
            string cols = inputJig.GetText("Укажите столбцы таблицы через ;");
            if (pathfile.Length > 0 && cols.Length>0) { 
                Test.loadTestTable(pathfile, cols);
            }
        }

        /// <summary>
        /// Sets one application option by its numeric id and prints the value SetParam returns.
        /// </summary>
        [CommandMethod("TESTTOOL_SETOPTION", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_SETOPTION", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_SETOPTION", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test017()
        {
            InputJig inputJig = new InputJig();

            McContext.ShowNotification("Значение индекcов(id) параметров можно посмотреть в AppOptions.xml");
            string index = inputJig.GetText("Индекс");
            // C# evaluates arguments left to right, so the value is asked for before the index is
            // parsed. A non-numeric index then makes Int32.Parse throw FormatException, and no
            // option is set.
            McContext.ShowNotification(McParamManager.SetParam(inputJig.GetText("Значение"), Int32.Parse(index)).ToString());
        }

        /// <summary>
        /// Stores the total number of data rows in the TEST tables under the registry value
        /// TESTROWS for outside tools to read.
        /// </summary>
        [CommandMethod("TESTTOOL_GETTESTROWS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_GETTESTROWS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_GETTESTROWS", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test018()
        {
            List<Param> plist = new List<Param>();
            var Ids = Test.GetIds(McTable.TypeID, "TEST");
            int rowsCount = 0;
            if (Ids.Count > 0)
            {
                foreach (McObjectId id in Ids)
                {
                    McTable t = id.GetObject() as McTable;
                    // Row 0 is left out of each table's count, the same row the delete commands
                    // keep. Example: tables with 5 and 3 rows give 4 + 2 = 6. With no tables the
                    // total stays 0.
                    rowsCount += t.Rows.Count - 1;
                }
            }

            Windows.SetRegistryValue("TESTROWS", rowsCount.ToString());
        }

        /// <summary>
        /// Switches debug mode on through Windows.DebugOn, which makes commands such as
        /// T_IS_CREATE_CHECK print extra notifications.
        /// </summary>
        [CommandMethod("TESTTOOL_DEBUGON", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_DEBUGON", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_DEBUGON", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public static void test019()
        {
            Windows.DebugOn();
        }

        /// <summary>
        /// Switches debug mode back off through Windows.DebugOff.
        /// </summary>
        [CommandMethod("TESTTOOL_DEBUGOFF", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_DEBUGOFF", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_DEBUGOFF", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public static void test020()
        {
            Windows.DebugOff();
        }
        /// <summary>
        /// Resets the Test state without loading a table; T_LOADTESTTABLE does the same before its
        /// prompts.
        /// </summary>
        [CommandMethod("TESTTOOL_INITIALIZE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_INITIALIZE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_INITIALIZE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test021()
        {
            Test.Initialize();
        }

        /// <summary>
        /// Checks that a step created the expected number of objects. The result is recorded in the
        /// test table: a row colour, plus the new handles on success.
        /// </summary>
        [CommandMethod("TESTTOOL_IS_CREATE_CHECK", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_IS_CREATE_CHECK", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_IS_CREATE_CHECK", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test022()
        {
            InputJig inputJig = new InputJig();
            int countobject = 1;
            string columname = "Объект";

            string answer = inputJig.GetText("Количество созданных объектов (1)");
            // An empty answer keeps the default of 1. An answer that does not parse is swallowed
            // by the empty catch, and countobject stays at 1.
            if(answer != "")
            {
                try 
                { 
                    countobject = Int32.Parse(answer);
                }
                catch (Exception) { }    
            }

            answer = inputJig.GetText("Колонка записи созданных объектов (Объект)");
            if (answer != "")
            {
                columname = answer;
            }

            // Test.listAfter is filled from Test.GetIds given Test.listBefore. listBefore is not
            // assigned in this class, so it must be set before this command runs.
            Test.listAfter = Test.GetIds(Test.listBefore);

            if (Test.IsDebug())
            {
                McContext.ShowNotification("Количество объектов после создания: " + Test.listAfter.Count().ToString());
            }

            // The count must match exactly. Example: with the default of 1, two new objects are a
            // failure and report "Создано объектов: 2".
            if (Test.listAfter.Count() == countobject)
            {
                if (Test.IsDebug())
                {
                    McContext.ShowNotification("Количество объектов равно " + countobject);
                }
                Test.setColorRowParam(Test.trueColor);

                // The column is cleared first so that the handles written below replace any
                // earlier value instead of joining it.
                Test.setTextToTable(columname, "");

                foreach (McObjectId id in Test.listAfter)
                {
                    Test.setHandleToTable(columname, id);
                }
            }
            else
            {
                if (Test.IsDebug())
                {
                    McContext.ShowNotification("Количество объектов неравно " + countobject);
                }
                Test.setColorRowParam(Test.falseColor);
                Test.testError("Создано объектов: " + Test.listAfter.Count().ToString());
            }
        }
        /// <summary>
        /// Passes the typed text unchanged to Test.zoom. An empty answer does nothing.
        /// </summary>
        [CommandMethod("TESTTOOL_ZOOM", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_ZOOM", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_ZOOM", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test_zoom()
        {
            InputJig inputJig = new InputJig();
            string str = inputJig.GetText("Объект зума");
            if (str != "")
            {
                Test.zoom(str);
            }
        }

        /// <summary>
        /// Удалить файл с указанным именем в папке временных файлов
        /// </summary>
        [CommandMethod("TESTTOOL_DELETE_TEMP_FILE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("TEST_DELETE_TEMP_FILE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        [CommandMethod("T_DELETE_TEMP_FILE", CommandFlags.Redraw | CommandFlags.IsolateAll)]
        public void test023()
        {
            InputJig inputJig = new InputJig();
            string filename = inputJig.GetText("Имя временного файла:");
            // Path.GetTempPath ends with a directory separator, so plain concatenation forms a
            // valid path. File.Delete does not throw when the file does not exist, so deleting a
            // missing file is not an error.
            File.Delete(Path.GetTempPath() + filename);
        }
    }
}
