/*
 * Library insertion commands. T_LIBRARY_CREATE_ALLSIZE takes a selected parametric object, looks
 * up its library element through a Connection and places one copy per row of each of the element's
 * data tables, grouped into columns by a numeric column. TEST_LIBRARY_CREATE_ELEMENT reads rows of
 * element UIDs, spacing values and column filters from Test.getParams. It places one object per
 * run of equal filtered values and draws a line at the last run. Both do nothing unless the
 * Connection reports IsOpen, and caught exceptions go to McContext.DebugOutputMessage.
 */
using System.Collections.Generic;
using TestTool;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Geometry;

using Pelvira.Objects;
using Pelvira.DataServices;
using System;
using System.Data.Common;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace SymbolsTests
{
    internal class Library
    {
        /// <summary>
        /// Prints a one-line description of T_LIBRARY_CREATE_ALLSIZE.
        /// </summary>
        [CommandMethod("T_LIBRARY_CREATE", CommandFlags.Test | CommandFlags.UsePickSet)]
        public void test000()
        {
            McContext.ShowNotification("T_LIBRARY_CREATE_ALLSIZE - Вставляет все типоразмеры указанного объекта." +
                "Сортировка по первой колонке таблицы ресурсов.");
        }

        [CommandMethod("T_LIBRARY_CREATE_ALLSIZE", CommandFlags.Test | CommandFlags.UsePickSet)]
        public void test001()
        {
            Test.Initialize();

            Connection conn = new Connection();
            // When the connection is not open, the command ends without a message.
            if (conn.IsOpen)
            {
                // Only the first selected object is used. An empty selection, or an object that is
                // not a McParametricObject, ends the command quietly.
                var sel = McObjectManager.SelectObjects("Выберите объект");
                if (sel == null || sel.Length == 0) return;
                McParametricObject mpo = sel[0].GetObject() as McParametricObject;
                if (mpo == null) return;
                // View settings read from the sample. They are written onto each copy after it is
                // placed, so every size is shown the way the sample is.
                McParametricObject.ViewType srt = mpo.RealView;
                McParametricObject.ViewType stu = mpo.ViewInXY;
                bool dimv = mpo.DimensionView;
                string limpl = mpo.LocalizedImplementation;
                bool secv = mpo.SectionView;
                bool simv = mpo.SimpleView;

                McContext.ShowNotification(srt.ToString() + "-" + stu.ToString());

                // Applied to each copy through SetImplementationAndProcess after placement.
                string impl = mpo.Implementation;
                long uid = mpo.ElementID;
                // Placement starts at the sample's X and 100 units past its Y.
                double x = mpo.Origin.X;
                double y = mpo.Origin.Y + 100;
                

                try
                {
                    // The library element is found by the sample's ElementID. The try covers all
                    // of its tables, so one exception ends the insertion for every remaining
                    // table.
                    Element element = conn.GetElement(uid);
                    foreach (DBTable t in element.GetDataTables())
                    {
                        // interval becomes the spacing both between columns (x) and along a column
                        // (y). mainCol is the column whose value decides when a new column starts.
                        double interval = 0;
                        int mainCol = 0;
                        t.LoadAll();
                        t.ResetSorting();
                        List<string> col = new List<string>();
                        List<int> tip = new List<int>();
                        if (t.ColumnCount != 0)
                        {
                            for (int i = 0; i < t.ColumnCount; i++)
                            {
                                DBTableColumnInfo ci = t.getColData(i);
                                col.Add(ci.strName);
                                tip.Add(ci.lValueType);
                            }
                            // Walks from the last column to the first, so the final assignment is
                            // the lowest index with type 1. For types 0,1,2,1, mainCol ends at 1;
                            // with no type-1 column it stays 0.
                            for (int i = t.ColumnCount - 1; i >= 0; i--) {
                                if (tip[i] == 1) mainCol = i;
                            }
                            
                            // Finds the largest value in any type-1 cell over all rows; cells of
                            // those columns are cast straight to double.
                            for (int i = 0; i < t.RowsCount; i++)
                            {
                                for (int j = 0; j < t.ColumnCount; j++)
                                {
                                    if ((tip[j] == 1) && ((double)t.GetCell(i, j)) > interval)
                                        interval = ((double)t.GetCell(i, j));
                                }
                            }
                            // Margin added to the largest value; for example, a largest value of
                            // 120 gives a spacing of 170.
                            interval += 50;
                            McContext.ShowNotification(mainCol.ToString());
                            McContext.ShowNotification(interval.ToString());
                            

                            // Key of the current column of copies, taken from row 0.
                            double oldelmentname = (double)t.GetCell(0, mainCol);

                            for (int i = 0; i < t.RowsCount; i++)
                            {
                                // Ids before this copy is placed. Test.GetIds(oldObjects)
                                // afterwards returns what was added, and an empty result produces
                                // the "Не создан" notice with the row's values.
                                List<McObjectId> oldObjects = Test.GetIds();
                                McParametricObject mps = new McParametricObject();
                                mps.Initialize(element.ID);
                                // The sort on mainCol is applied again before each row's cells are
                                // read.
                                t.ResetSorting();
                                t.SortBy(mainCol);
                                string id = "";

                                double newelmentname = (double)t.GetCell(i, mainCol);
                                
                                // A new key value starts a new column: x moves by interval and y
                                // goes back to the start. With interval 170 and keys 10, 10, 20,
                                // rows 0 and 1 go to (X, Y+100) and (X, Y+270), and row 2 to
                                // (X+170, Y+100).
                                if(oldelmentname != newelmentname)
                                {
                                    x += interval;
                                    y = mpo.Origin.Y + 100;
                                    oldelmentname = newelmentname;
                                }

                                for (int j = 0; j < t.ColumnCount; j++)
                                {
                                    
                                    // Each column of the row is set on the new object by name, and
                                    // id collects "name=value;" pairs for the failure notice.
                                    mps.Change(new ExValue(col[j], t.GetCell(i, j)), true);
                                    id += col[j] + "=" + t.GetCell(i, j).ToString() + ";";
                                }
                                
                                // Origin, colour and direction are set before PlaceObject; the
                                // implementation and view settings are set after it.
                                mps.Origin = new Point3d(x, y, 0);
                                mps.DbEntity.Color = Test.trueColor;
                                mps.Direction = new Vector3d(1, 0, 0);
                                mps.PlaceObject();
                                mps.SetImplementationAndProcess(impl);
                                mps.RealView = srt;
                                mps.ViewInXY = stu;
                                mps.InvalidateView();
                                mps.DimensionView = dimv;
                                mps.SectionView = secv;
                                mps.SimpleView = simv;

                                if (Test.GetIds(oldObjects).Count == 0)
                                    McContext.ShowNotification("Не создан(" + i + "):" + id);
                                // Copies that share a key are spaced along Y by the same interval
                                // used between columns.
                                y += interval;
                            }
                        }
                    }
                }
                catch (Exception ex) { McContext.DebugOutputMessage(ex); }
            }
        }


        /// <summary>
        /// Reads rows with columns UID, Период X, Период Y, Параметры+ and Параметры-. Each row
        /// with a UID places its element's sizes in a new column.
        /// </summary>
        [CommandMethod("TEST_LIBRARY_CREATE_ELEMENT", CommandFlags.Test | CommandFlags.UsePickSet)]
        public void test002()
        {
            Test.Initialize();

            Connection conn = new Connection();
            if (conn.IsOpen)
            {
                List<string> myexv = new List<string>();
                List<Param> entityList = Test.getParams("UID;Период X;Период Y;Параметры+;Параметры-");
                double x = 0;
                double y = 100;
                foreach (Param ent in entityList)
                {
                    try
                    {
                        // Rows without a UID are skipped with no message.
                        if (ent.Value["UID"].Length != 0)
                        {
                            myexv.Clear();
                            // Параметры+ keeps the columns whose description contains any of the
                            // listed texts, and Параметры- then drops kept columns by exact name.
                            // An empty Параметры+ splits into one empty string, which IndexOf
                            // finds at 0, so every column is kept.
                            string[] pp = ent.Value["Параметры+"].Split(';');
                            string[] pm = ent.Value["Параметры-"].Split(';');
                            // Double.Parse follows the current culture. Text it cannot read
                            // throws, and the catch reports the exception and moves on to the next
                            // row.
                            double xp = Double.Parse(ent.Value["Период X"]);
                            double yp = Double.Parse(ent.Value["Период Y"]);
                            // x accumulates across rows, so periods of 200 and then 300 put the
                            // elements at x = 200 and x = 500; y restarts at 100 for each row.
                            x += xp;
                            y = 100; 
                            Element element = conn.GetElement(Test.strHandleToLong(ent.Value["UID"]));
                            foreach (DBTable t in element.GetDataTables())
                            {
                                t.LoadAll();
                                t.ResetSorting();
                                List<int> plus = new List<int>();
                                List<string> name = new List<string>();
                                List<int> tip = new List<int>();
                                if (t.ColumnCount != 0)
                                {
                                    for (int i = 0; i < t.ColumnCount; i++)
                                    {
                                        DBTableColumnInfo ci = t.getColData(i);
                                        Boolean crt = false;
                                        if (pp.Length != 0) {
                                            for (int j = 0; j < pp.Length; j++) {
                                                if (ci.strDesc.IndexOf(pp[j]) != -1) crt = true;
                                            }
                                        }
                                        else crt = true;
                                        if (crt) {
                                            plus.Add(i);
                                            name.Add(ci.strName);
                                            tip.Add(ci.lValueType);
                                        }
                                    }
                                }
                                else
                                    McContext.ShowNotification("Таблицы не найдены");

                                if (plus.Count != 0)
                                {
                                    // The table is sorted on the first kept column before
                                    // Параметры- removes any columns, so that column sets the
                                    // order even if it is dropped afterwards.
                                    t.SortBy(plus[0]);


                                    foreach(string pppp in pm)
                                    {
                                        for (int i = plus.Count -1; i >= 0; i--)
                                        {
                                            if (name[i].Equals(pppp))
                                            {
                                                plus.RemoveAt(i);
                                                name.RemoveAt(i);
                                                tip.RemoveAt(i);
                                            }
                                        }
                                    }
                                    // First pass: yindex ends at the first row of the last run of
                                    // equal keys. For keys A/, A/, B/, B/ it is 2.
                                    int yindex = 0;
                                    string yy = "";
                                    for (int i = 0; i < t.RowsCount; i++)
                                    {
                                        string str = "";
                                        for (int j = 0; j < plus.Count; j++)
                                        {
                                            str += t.GetCell(i, plus[j]).ToString() + "/";
                                        }
                                        if (!str.Equals(yy))
                                        {
                                            yy = str;
                                            yindex = i;
                                        }
                                    }
                                    yy = "";
                                    // Second pass: an object is placed only when the key differs
                                    // from the previous row's key, so each run of equal values
                                    // gives one object. Equal keys that are not adjacent are
                                    // placed again.
                                    for (int i = 0; i < t.RowsCount; i++)
                                    {
                                        // An object is created and initialised for every row, but
                                        // only the rows that start a run reach PlaceObject.
                                        McParametricObject mps = new McParametricObject();
                                        mps.Initialize(element.ID);
                                        string str = "";
                                        for (int j = 0; j < plus.Count; j++)
                                        {
                                            mps.Change(new ExValue(name[j], t.GetCell(i, plus[j])), true);
                                            str += t.GetCell(i, plus[j]).ToString() + "/";
                                        }
                                        if (!str.Equals(yy))
                                        {
                                            yy = str;
                                            mps.Origin = new Point3d(x, y, 0);
                                            mps.Direction = new Vector3d(1, 0, 0);
                                            mps.PlaceObject();
                                            // For the first row of the last run, a line is drawn
                                            // at y plus Период Y, from x to x plus Период X.
                                            if (i == yindex)
                                            {
                                                DbLine l = new DbLine();
                                                l.Line = new LineSeg3d(
                                                    new Point3d(x, y + yp, 0),
                                                    new Point3d(x + xp, y + yp, 0));
                                                l.DbEntity.Color = Test.trueColor;
                                                l.DbEntity.LineWeight = 1;
                                                l.DbEntity.AddToCurrentDocument();
                                            }
                                            // y advances by Период Y only when an object was
                                            // placed.
                                            y += yp;
                                        }
                                    }
                                }
                                else
                                    McContext.ShowNotification("Столбцы не найдены");
                            }
                        }
                    }
                    catch (Exception ex) { McContext.DebugOutputMessage(ex); }
                }
            }
        }
    }
}
