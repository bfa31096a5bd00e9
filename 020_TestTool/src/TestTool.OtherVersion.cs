/*
 * Provides debugging and test-support commands for a drawing application, each registered under
 * several aliases such as TESTTOOL_, TEST_ and T_ prefixed names. The commands read input through
 * InputJig prompts, act on picked or selected objects, open documents or the tables on the "TEST"
 * layer, and report through McContext notifications. Most shared state lives on the static Test
 * helper: the true and false marker colours, the before and after object lists and the test table
 * rows. Object identity travels as numeric handles; T_GET_HANDLE prints them in the 0x hex form
 * that T_SELECT parses back. Pass or fail is reported through Test.testSuccess and Test.testError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

using System.Resources;
using System.Diagnostics;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Symbols.Tables;
using Pelvira.Symbols.Dimensions;
using Pelvira.Symbols.PelviraObjects.Primitives;
using Pelvira.Symbols.PelviraObjects;
using Pelvira.Symbols.PelviraObjects.TextObjects;
using Pelvira.Constants;

using Pelvira.ApplicationServices;
using System.Drawing;

namespace TestTool
{
    /// <summary>
    /// Command host. Every public method below is bound to its command names through CommandMethod
    /// attributes. Initialize and Terminate come from IExtensionApplication.
    /// </summary>
    [ContainsCommands]
    class TestTool : IExtensionApplication
    {
        /// <summary>
        /// Called once when the extension is loaded. It prints a banner, then sends the "register
        /// prj_snapshot" command string to the application.
        /// </summary>
        public void Initialize()
        {
            McContext.ShowNotification("\r\nTESTTOOL INITIALIZE\r\n");
            McContext.SendObject("register prj_snapshot");
        }
        public void Terminate() { }

        /// <summary>
        /// Prints the help list of the short T_ command names. The same commands can also be called
        /// by their TESTTOOL_ name and, for most of them, by a TEST_ name. Lines of dashes separate
        /// groups of related commands.
        /// </summary>
        [CommandMethod("TEST", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TESTTOOL", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test000()
        {
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_GET_HANDLE - Получить хендл выбранного объекта");
            McContext.ShowNotification("T_GET_TYPE - Получить тип выбранного объекта");
            McContext.ShowNotification("T_GET_COLOR - Получить цвет объекта");
            McContext.ShowNotification("T_GET_PARAMS - получение списка всех параметров объекта");
            McContext.ShowNotification("T_SELECT handle1[,handle2[...]] добавление указанных объектов в селекцию");
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_DEL_FALSE_OBJECTS - удалить объекты с falsecolor");
            McContext.ShowNotification("T_DEL_TRUE_OBJECTS - удалить объекты с truecolor");
            McContext.ShowNotification("T_DEL_FALSE_ROWSTABLE - удалить из тестовой таблицы строки с falsecolor");
            McContext.ShowNotification("T_DEL_TRUE_ROWSTABLE - удалить из тестовой таблицы строки с truecolor");
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_CLOSEACTIVE - закрывает активный документ");
            McContext.ShowNotification("T_CLOSEALL - закрывает все чертежи и добавляет новый пустой");
            McContext.ShowNotification("T_SAVE - сохраняет чертеж");
            McContext.ShowNotification("T_OPEN - открывает чертеж");
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_CLEAR_COLOR_STYLE - очистка всех объектов от truecolor и falsecolor");
            McContext.ShowNotification("T_COMPARE - сравнение двух объектов на геометрию");
            McContext.ShowNotification("T_WINACTION - действие с формами, должно быть убрано и оформлено внешней утилитой");
            McContext.ShowNotification("T_EXEC - вызов внешней утилиты");
            McContext.ShowNotification("T_LOADTESTTABLE - загрузка тестовой таблицы, если записи существуют, они не перезаписываются");
            McContext.ShowNotification("T_SETOPTION - устанавливает новое значение из параметров оформления, запрашивает индекс параметра и значение. Индекcы(id) параметров можно посмотреть в AppOptions.xml");
            McContext.ShowNotification("T_GETTESTROWS количество строк в тестовых таблицах данных");
            McContext.ShowNotification("T_DEBUGON включить режим отладки");
            McContext.ShowNotification("T_DEBUGOFF выключить режим отладки");
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_SET_TEST_RES принудительно установить результат выполнения теста");
            McContext.ShowNotification("------");
            McContext.ShowNotification("T_DELETE_TEMP_FILE - удалить файл с заданным именем во временном каталоге");
        }

        /// <summary>
        /// Lets a script force the test outcome. A blank, null or non-numeric answer counts as 0
        /// and is reported through Test.testError. Any other integer, such as "1" or "-3", is
        /// reported through Test.testSuccess.
        /// </summary>
        [CommandMethod("TESTTOOL_SET_TEST_RES", CommandFlags.NoMultiDoc | CommandFlags.NoCopy)]
        [CommandMethod("T_SET_TEST_RES", CommandFlags.NoMultiDoc | CommandFlags.NoCopy)]
        public void cmd_TESTTOOL_SET_TEST_RES()
        {
            InputJig input = new InputJig();
            String s = input.GetText("Specify test result");
            int result = 0;
            // TryParse sets result to 0 when it fails, so the reset inside the branch does not
            // change the outcome. The null and length check covers a cancelled prompt.
            if(s!=null && s.Length>0)
            {
                if (!int.TryParse(s, out result))
                    result = 0;
            }
            if (result == 0)
                Test.testError();
            else
                Test.testSuccess();
        }

        /// <summary>
        /// Adds objects to the current selection from a list of handles typed at the prompt.
        /// Handles can be separated by spaces or commas, and can be decimal, "0x" prefixed hex, or
        /// hex ending in "h".
        /// </summary>
        [CommandMethod("TESTTOOL_SELECT", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_SELECT", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void cmd_TESTTOOL_SELECT()
        {
            InputJig input = new InputJig();
            String res = input.GetText("Specify handles of objects to select");
            if (res != null && res.Length>0)
            {
                // Separators that follow each other, as in "1A, 2B", produce empty entries.
                // TryParse rejects those, so they are skipped without an error.
                string[] splitted = res.Split(new char[] { ' ', ',' });
                foreach (string s in splitted)
                {
                    long h = 0;
                    string hs = s;
                    NumberStyles ns = NumberStyles.None;
                    // NumberStyles.HexNumber does not accept a "0x" prefix or an "h" suffix, so
                    // both are removed before parsing. For example, "0x1A" and "1Ah" both become
                    // "1A", which parses to 26. "26" is parsed as a decimal integer and also gives
                    // 26.
                    if (hs.StartsWith("0x"))
                    {
                        ns = NumberStyles.HexNumber;
                        hs = hs.Substring(2);
                    }
                    else if (hs.EndsWith("h"))
                    {
                        ns = NumberStyles.HexNumber;
                        hs = hs.Substring(0, hs.Length - 1);
                    }
                    else
                        ns = NumberStyles.Integer;

                    // The invariant culture is used so that parsing does not depend on the
                    // machine's locale. Tokens that do not parse are skipped without a message.
                    if (Int64.TryParse(hs, ns, CultureInfo.InvariantCulture, out h))
                    {
                        McObjectId objID = McObjectId.FromHandle(h);
                        // A handle that does not map to an object gives a null id, and that token
                        // is skipped.
                        if(!objID.IsNull)
                        {
                            McObjectManager.SelectionSet.AddToSelection(objID);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Prints the handle of each picked entity as "0x" followed by uppercase hex, for example
        /// 26 prints as "0x1A". This is the format cmd_TESTTOOL_SELECT accepts back.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_HANDLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_GET_HANDLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_GET_HANDLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test001()
        {
            foreach (McObjectId id in McObjectManager.SelectObjects("Выберите объект"))
            {
                McDbEntity doc = id.GetObjectOfType<McDbEntity>();
                Int64 handle = 0;
                McObjectId ownerId = McObjectId.Null;
                // ToHandle fills its two ref arguments. Only the handle is used; the owner id is
                // ignored.
                doc.ID.ToHandle(ref handle, ref ownerId);
                McContext.ShowNotification("0x" + handle.ToString("X"));
            }
        }
        /// <summary>
        /// Prints the runtime .NET type name of each picked object. This shows which wrapper class
        /// the API returns for it.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_TYPE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_GET_TYPE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_GET_TYPE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test002()
        {
            foreach (McObjectId id in McObjectManager.SelectObjects("Выберите объект"))
            {
                McContext.ShowNotification(id.GetObject().GetType().ToString());
            }
        }
        /// <summary>
        /// Prints each picked entity's colour as an integer from ToArgb, labelled "intARGB:". That
        /// value can be compared with the marker colours that Test uses.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_COLOR", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_GET_COLOR", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_GET_COLOR", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test003()
        {
            foreach (McObjectId id in McObjectManager.SelectObjects("Выберите объект"))
            {
                McDbEntity doc = id.GetObjectOfType<McDbEntity>();
                McContext.ShowNotification("intARGB:"+doc.Color.ToArgb().ToString());
            }
        }
        /// <summary>
        /// Lists every property of the first selected object, one group for each value of
        /// McProperties.PropertyType. It works on the existing selection and does not ask for a new
        /// pick.
        /// </summary>
        [CommandMethod("TESTTOOL_GET_PARAMS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_GET_PARAMS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_GET_PARAMS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test004()
        {
            List<McObjectId> l = McObjectManager.SelectionSet.CurrentSelection;
            // The selection is set again from its own current list. The command continues only
            // when SetSelection returns non-zero; otherwise it prints "Нет объекта".
            if(McObjectManager.SelectionSet.SetSelection(l)!=0)
            {
                McDbObject dbobj = l[0].GetObjectOfType<McDbObject>();
                if (dbobj != null)
                {
                    // Enum.GetValues walks every property category. A category with no properties
                    // prints "Не получили параметры" and the loop moves on to the next category.
                    foreach(var t in Enum.GetValues(typeof(McProperties.PropertyType)))
                    {
                        McContext.ShowNotification(">>" + t.ToString());
                        McProperties props = dbobj.GetProperties((McProperties.PropertyType)t);
                        if (props != null)
                        {
                            foreach (McProperty pr in props.GetProps())
                            {
                                // Each line shows the display name, then the internal name and
                                // property type in brackets, then the value. The ?. operator
                                // prints an empty type when PropertyType is null.
                                McContext.ShowNotification( pr.DisplayName
                                    + "(" + pr.Name + "-" + pr.PropertyType?.ToString() + ")"
                                    + pr.GetValue().ToString());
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
        /// Erases every entity returned by Test.GetIds() whose colour equals Test.falseColor, the
        /// marker that earlier test steps give to failed objects.
        /// </summary>
        [CommandMethod("TESTTOOL_DEL_FALSE_OBJECTS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_DEL_FALSE_OBJECTS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_DEL_FALSE_OBJECTS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test005()
        {
            foreach (McObjectId id in Test.GetIds())
            {
                McDbEntity doc = id.GetObjectOfType<McDbEntity>();
                if (doc.Color == Test.falseColor)
                    doc.Erase();
            }
        }
        /// <summary>
        /// Same as the previous command, but erases the entities marked with Test.trueColor.
        /// </summary>
        [CommandMethod("TESTTOOL_DEL_TRUE_OBJECTS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_DEL_TRUE_OBJECTS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_DEL_TRUE_OBJECTS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test006()
        {
            foreach (McObjectId id in Test.GetIds())
            {
                McDbEntity doc = id.GetObjectOfType<McDbEntity>();
                if (doc.Color == Test.trueColor)
                    doc.Erase();
            }
        }
        /// <summary>
        /// In every table on the "TEST" layer, deletes each row that has at least one cell filled
        /// with Test.falseColor.
        /// </summary>
        [CommandMethod("TESTTOOL_DEL_FALSE_ROWSTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_DEL_FALSE_ROWSTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_DEL_FALSE_ROWSTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test007()
        {
            foreach (McObjectId id in Test.GetIds(McTable.TypeID, "TEST"))
            {
                McTable doc = id.GetObjectOfType<McTable>();
                // The loop runs from the last row down, so deleting row i does not shift the rows
                // still to be checked. It stops before index 0, so the first row (the header) is
                // never deleted. For example, with 4 rows it checks rows 3, 2 and 1.
                for (int i = doc.Rows.Count - 1; i > 0; i--)
                {
                    bool flag = false;
                    // The flag stays set once any cell matches, so a single marked cell is enough
                    // to delete the whole row.
                    for (int j = 0; j < doc.Columns.Count; j++)
                    {
                        if (doc.Rows[i].Cells[j].FillColor == Test.falseColor)
                            flag = true;
                    }
                    if (flag)
                        doc.Rows.Delete(i);
                }
            }
        }
        /// <summary>
        /// Same as test007, but deletes the rows that contain a cell filled with Test.trueColor.
        /// </summary>
        [CommandMethod("TESTTOOL_DEL_TRUE_ROWSTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_DEL_TRUE_ROWSTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_DEL_TRUE_ROWSTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test008()
        {
            foreach (McObjectId id in Test.GetIds(McTable.TypeID, "TEST"))
            {
                McTable doc = id.GetObjectOfType<McTable>();
                // Counts down and stops above row 0 for the same reasons as in test007: indices
                // stay valid after each delete, and the header row is kept.
                for (int i = doc.Rows.Count - 1; i > 0; i--)
                {
                    bool flag = false;
                    for (int j = 0; j < doc.Columns.Count; j++)
                    {
                        if (doc.Rows[i].Cells[j].FillColor == Test.trueColor)
                            flag = true;
                    }
                    if (flag)
                        doc.Rows.Delete(i);
                }
            }
        }

        /// <summary>
        /// Closes every open drawing and leaves exactly one new empty drawing open.
        /// </summary>
        [CommandMethod("TESTTOOL_CLOSEALL", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_CLOSEALL", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_CLOSEALL", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test009()
        {
            //dostat vse open
            List<McDocument> markedForClose = McDocumentsManager.GetDocuments();
            //vstavit novy pustoy perviy
            McDocumentsManager.CreateDocument();
            //najti vse open
            foreach (McDocument doc in markedForClose)
            {
                //zakrit
                doc.Close();
            }
        }

        /// <summary>
        /// Closes the active document if there is one. When no document is active, nothing happens.
        /// </summary>
        [CommandMethod("TESTTOOL_CLOSEACTIVE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy)]
        [CommandMethod("T_CLOSEACTIVE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy)]
        public void testCloseActive()
        {
            McDocument doc = McDocumentsManager.GetActiveDoc();
            if(doc != null)
                doc.Close();
        }

        /// <summary>
        /// Saves the active drawing under the path typed at the prompt. An empty answer saves
        /// nothing.
        /// </summary>
        [CommandMethod("TESTTOOL_SAVE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_SAVE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_SAVE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test010()
        {
            InputJig input = new InputJig();
            String fileName = input.GetText("Сохранить как:");
            McDocument doc = McDocumentsManager.GetActiveDoc();
            if (fileName.Length > 0)
                doc.SaveAs(fileName);
        }

        /// <summary>
        /// Opens the drawing at the typed path. Any exception, from the prompt or from the open
        /// call, is caught and reported as a test failure; otherwise success is reported.
        /// </summary>
        [CommandMethod("TESTTOOL_OPEN", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_OPEN", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_OPEN", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test011()
        {
            try
            {
                InputJig input = new InputJig();
                String fileName = input.GetText("Путь к файлу:", true);
                McDocument doc = McDocumentsManager.GetActiveDoc();
                McDocumentsManager.OpenDocument(fileName, true);
                Test.testSuccess();
            }
            catch
            {
                Test.testError();
            }
        }

        /// <summary>
        /// Calls Test.ClearColorStyle, which removes the true and false marker colours from
        /// objects.
        /// </summary>
        [CommandMethod("TESTTOOL_CLEAR_COLOR_STYLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_CLEAR_COLOR_STYLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_CLEAR_COLOR_STYLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test012()
        {
            Test.ClearColorStyle();
        }

        /// <summary>
        /// Compares the geometry of exactly two picked objects and prints whether they are equal. A
        /// group or block reference on the "Test" layer is compared through the geometry of its
        /// members. Any other entity uses its own GeometryCache.
        /// </summary>
        [CommandMethod("TESTTOOL_COMPARE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_COMPARE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_COMPARE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test013()
        {
            McObjectId[] l = McObjectManager.SelectObjects("Выберите 2 объекта");
            if (l.Count() == 2)
            {
                List<EntityGeometry> lgeom1 = new List<EntityGeometry>();
                List<EntityGeometry> lgeom2 = new List<EntityGeometry>();
                // en is read before the type checks because both the group branch and the block
                // branch also test its layer name.
                McEntity en = l[0].GetObjectOfType<McEntity>();
                //first
                if (l[0].IdentifiesObjectOfType<McGroup>() && en.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("1 объект группа");
                    lgeom1 = CommonTests.getEntityGeometryFromGroup(l[0].GetObjectOfType<McGroup>());
                }
                else if (l[0].IdentifiesObjectOfType<McBlockRef>() && en.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("1 объект блок");
                    lgeom1 = CommonTests.getEntityGeometryFromBlock(l[0].GetObjectOfType<McBlockRef>());
                }
                else if (l[0].IdentifiesObjectOfType<McEntity>())
                {
                    McContext.ShowNotification("1 объект сущность");
                    lgeom1 = l[0].GetObjectOfType<McEntity>().GeometryCache;
                }
                else
                    McContext.ShowNotification("Не определен тип 1 объекта");

                //second
                en = l[1].GetObjectOfType<McEntity>();
                if (l[1].IdentifiesObjectOfType<McGroup>() && en.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("2 объект группа");
                    lgeom2 = CommonTests.getEntityGeometryFromGroup(l[1].GetObjectOfType<McGroup>());
                }
                else if (l[1].IdentifiesObjectOfType<McBlockRef>() && en.DbEntity.Layer == "Test")
                {
                    McContext.ShowNotification("2 объект блок");
                    lgeom2 = CommonTests.getEntityGeometryFromBlock(l[1].GetObjectOfType<McBlockRef>());
                }
                else if (l[1].IdentifiesObjectOfType<McEntity>())
                {
                    McContext.ShowNotification("2 объект сущность");
                    lgeom2 = l[1].GetObjectOfType<McEntity>().GeometryCache;
                }
                else
                    McContext.ShowNotification("Не определен тип 2 объекта");
                McContext.ShowNotification("Далее");
                // If either list is empty, the objects are reported as empty. This includes the
                // case where an object's type could not be determined, because its list stays
                // empty.
                if (lgeom1.Count != 0 && lgeom2.Count != 0)
                {
                    McContext.ShowNotification("Списки не пустые");
                    if (lgeom1.Count == lgeom2.Count)
                    {
                        McContext.ShowNotification("Количество элементов совпадает");
                        // The minimum point of each geometry set is computed once and passed to
                        // every Compare helper together with the other set's minimum point.
                        Point3d vector1 = CommonTests.getMinPoint(lgeom1);
                        Point3d vector2 = CommonTests.getMinPoint(lgeom2);
                        bool res = true;
                        // Each piece in the first object must match at least one piece of the same
                        // kind in the second object. Matches are not one-to-one: one piece in the
                        // second list can satisfy several pieces in the first. Any two points
                        // always match. Together with the equal-count check, this decides
                        // equality.
                        foreach (EntityGeometry eg1 in lgeom1)
                        {
                            bool val2 = false;
                            foreach (EntityGeometry eg2 in lgeom2)
                            {
                                //точки
                                if (eg1.GeometryType == GeometryType.GeOnlyPoint && eg2.GeometryType == GeometryType.GeOnlyPoint)
                                    val2 = true;
                                //дуга
                                if (eg1.GeometryType == GeometryType.GeCircArc && eg2.GeometryType == GeometryType.GeCircArc)
                                    if (CommonTests.CompareCircArc(eg1.CircArc, vector1, eg2.CircArc, vector2))
                                        val2 = true;
                                //линии
                                if (eg1.GeometryType == GeometryType.GeLineSeg && eg2.GeometryType == GeometryType.GeLineSeg)
                                    if (CommonTests.CompareLine(eg1.LineSeg, vector1, eg2.LineSeg, vector2))
                                        val2 = true;
                                //эллипс дуга
                                if (eg1.GeometryType == GeometryType.GeEllipArc && eg2.GeometryType == GeometryType.GeEllipArc)
                                    if (CommonTests.CompareEllipArc(eg1.EllipArc, vector1, eg2.EllipArc, vector2))
                                        val2 = true;
                                //полилиния
                                if (eg1.GeometryType == GeometryType.GePolyLine && eg2.GeometryType == GeometryType.GePolyLine)
                                    if (CommonTests.ComparePolyLine(eg1.Polyline, vector1, eg2.Polyline, vector2))
                                        val2 = true;
                                //текст
                                if (eg1.GeometryType == GeometryType.GeText && eg2.GeometryType == GeometryType.GeText)
                                    if (CommonTests.CompareTextGeom(eg1.Text, vector1, eg2.Text, vector2))
                                        val2 = true;
                            }
                            // res is only ever changed to false. One unmatched piece is enough to
                            // make the whole result "not equal".
                            if (!val2)
                                res = val2;
                        }
                        if (res)
                            McContext.ShowNotification("Объекты равны");
                        else
                            McContext.ShowNotification("Объекты не равны");
                    }
                    else
                        McContext.ShowNotification("Не совпадает количество сущностей объектов");
                }
                else
                    McContext.ShowNotification("Один из объектов пустой");
            }
            else
                McContext.ShowNotification("Не 2 объекта");

        }
        /// <summary>
        /// Passes the typed action text to Windows.winAction, which acts on application forms. An
        /// empty answer does nothing.
        /// </summary>
        [CommandMethod("TESTTOOL_WINACTION", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_WINACTION", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_WINACTION", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test014()
        {
            InputJig input = new InputJig();
            String winAction = input.GetText("Введите действие в форме:");
            if (winAction.Length != 0)
            {
                Windows.winAction(winAction);
            }
        }

        /// <summary>
        /// Runs the typed text as a cmd.exe command with /c, so the shell exits once the command
        /// finishes. The command blocks until the process ends.
        /// </summary>
        [CommandMethod("TESTTOOL_EXEC", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_EXEC", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_EXEC", CommandFlags.Session | CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test015()
        {
            InputJig input = new InputJig();
            String param = input.GetText("Введите параметры:");
            if (param.Length != 0)
            {
                ProcessStartInfo processInfo = new ProcessStartInfo();
                processInfo.FileName = "cmd.exe";
                processInfo.Arguments = "/c " + param;
                // Redirecting output requires UseShellExecute to be false. The output is read to
                // the end before WaitForExit, so a child that fills the pipe buffer cannot block
                // while waiting for a reader. The text that is read is discarded.
                processInfo.RedirectStandardOutput = true;

                processInfo.UseShellExecute = false;

                Process process = Process.Start(processInfo);
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Calls Test.Initialize first, then asks for a file path and a list of column names
        /// separated by ";". Both answers must be non-empty before Test.loadTestTable runs.
        /// Existing records are not overwritten.
        /// </summary>
        [CommandMethod("TESTTOOL_LOADTESTTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_LOADTESTTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_LOADTESTTABLE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test016()
        {
            Test.Initialize();
            InputJig input = new InputJig();
            String path = input.GetText("Укажите путь к файлу"),
                columns = input.GetText("Укажите столбцы таблицы через ;");
            if (path.Length != 0 && columns.Length != 0)
            {
                Test.loadTestTable(path, columns);
            }
        }

        /// <summary>
        /// Sets one application option by its numeric index and prints the result returned by
        /// McParamManager.SetParam. The value is passed as a string, and the index is read with
        /// int.Parse.
        /// </summary>
        [CommandMethod("TESTTOOL_SETOPTION", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_SETOPTION", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_SETOPTION", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test017()
        {
            InputJig input = new InputJig();
            McContext.ShowNotification("Значение индекcов(id) параметров можно посмотреть в AppOptions.xml");
            String id = input.GetText("Индекс"),
                val = input.GetText("Значение");
            McContext.ShowNotification(McParamManager.SetParam(val, int.Parse(id)).ToString());
        }

        /// <summary>
        /// Counts the data rows in every table on the "TEST" layer and writes the total to the
        /// TESTROWS registry value.
        /// </summary>
        [CommandMethod("TESTTOOL_GETTESTROWS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_GETTESTROWS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_GETTESTROWS", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test018()
        {
            List<Param> listParam = new List<Param>();
            List<McObjectId> listTables = Test.GetIds(McTable.TypeID, "TEST");
            int r = 0;
            if(listTables.Count()!=0)
            {
                foreach(McObjectId mc in listTables)
                {
                    McTable table = mc.GetObject() as McTable;
                    // One row per table is treated as the header and not counted. For example,
                    // tables with 5 and 3 rows give 4 + 2 = 6, so "6" is written. With no tables,
                    // "0" is written.
                    r += table.Rows.Count - 1; // не учитывая заголовок
                }
            }
            Windows.SetRegistryValue("TESTROWS", r.ToString());
        }

        /// <summary>
        /// Turns debug mode on through Windows.DebugOn. Test.IsDebug then controls the extra
        /// notifications in test022.
        /// </summary>
        [CommandMethod("TESTTOOL_DEBUGON", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_DEBUGON", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_DEBUGON", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public static void test019()
        {
            Windows.DebugOn();
        }

        /// <summary>
        /// Turns debug mode off through Windows.DebugOff.
        /// </summary>
        [CommandMethod("TESTTOOL_DEBUGOFF", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_DEBUGOFF", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_DEBUGOFF", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public static void test020()
        {
            Windows.DebugOff();
        }

        /// <summary>
        /// Calls Test.Initialize on its own, without loading a table as T_LOADTESTTABLE does.
        /// </summary>
        [CommandMethod("TESTTOOL_INITIALIZE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_INITIALIZE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_INITIALIZE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test021()
        {
            Test.Initialize();
        }

        /// <summary>
        /// Checks that a step created the expected number of objects and records the result in the
        /// test table. It asks for the expected count (default 1) and the column name (default
        /// "Объект").
        /// </summary>
        [CommandMethod("TESTTOOL_IS_CREATE_CHECK", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_IS_CREATE_CHECK", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_IS_CREATE_CHECK", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test022()
        {
            InputJig input = new InputJig();
            int i = 1;
            String s = "Объект";
            string n = input.GetText("Количество созданных объектов (1)");
            if (n != "")
            {
                // If the count cannot be parsed, int.Parse throws before the assignment. The error
                // goes to the debug output and i keeps its default of 1.
                try
                {
                    i = int.Parse(n);
                }
                catch(Exception e)
                {
                    McContext.DebugOutputMessage(e);
                }
            }
            n = input.GetText("Колонка записи созданных объектов (Объект)");
            if (n != "")
            {
                s = n;
            }
            // Test.listAfter is computed from Test.listBefore, so the result depends on what
            // listBefore held when this command runs. The same list is then used for both the
            // count check and the handle writing.
            Test.listAfter = Test.GetIds(Test.listBefore);
            if(Test.IsDebug())
                McContext.ShowNotification("Количество объектов после создания: " + Test.listAfter.Count().ToString());
            // On a match, the row is marked with trueColor, the column text is set to "", and each
            // new object's handle is written to the column. For example, with an expected count of
            // 2 and two new objects, both handles are recorded.
            if (Test.listAfter.Count() == i)
            {
                if (Test.IsDebug())
                    McContext.ShowNotification("Количество объектов равно " + i.ToString());
                Test.setColorRowParam(Test.trueColor);
                Test.setTextToTable(s, "");
                foreach(McObjectId objID in Test.listAfter)
                {
                    Test.setHandleToTable(s, objID);
                }
            }
            else
            {
                // On a mismatch, the row is marked with falseColor and the failure message
                // includes the actual count, for example "Создано объектов: 3".
                if (Test.IsDebug())
                    McContext.ShowNotification("Количество объектов неравно " + i.ToString());
                Test.setColorRowParam(Test.falseColor);
                Test.testError("Создано объектов: " + Test.listAfter.Count().ToString());
            }
        }

        /// <summary>
        /// Zooms to the object named at the prompt through Test.zoom. An empty name does nothing.
        /// </summary>
        [CommandMethod("TESTTOOL_ZOOM", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_ZOOM", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_ZOOM", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test_zoom()
        {
            InputJig input = new InputJig();
            String objName = input.GetText("Объект зума");
            if (objName != "")
            {
                Test.zoom(objName);
            }
        }

        /// <summary>
        /// Deletes a file in the user's temporary directory. The name typed at the prompt is
        /// appended directly to that directory path.
        /// </summary>
        [CommandMethod("TESTTOOL_DELETE_TEMP_FILE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("TEST_DELETE_TEMP_FILE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        [CommandMethod("T_DELETE_TEMP_FILE", CommandFlags.NoMultiDoc | CommandFlags.NoCopy | CommandFlags.NoRedirect)]
        public void test023()
        {
            InputJig input = new InputJig();
            String fileName = input.GetText("Имя временного файла:");
            // Path.GetTempPath returns a path ending in a directory separator, so plain
            // concatenation builds a valid path. File.Delete does not throw when the file does not
            // exist.
            File.Delete(Path.GetTempPath() + fileName);
        }

    }
}
