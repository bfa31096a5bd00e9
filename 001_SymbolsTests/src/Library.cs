/*
 * Places library parametric objects for visual checking. T_LIBRARY_CREATE_ALLSIZE copies every row
 * of every data table of a selected object's library element into the drawing. The copies are
 * grouped into columns by the first type-1 column, spaced by the largest type-1 value plus 50, and
 * a notice is shown for any row that added no object. TEST_LIBRARY_CREATE_ELEMENT takes elements
 * by UID from Test.getParams rows and keeps the columns chosen by Параметры+ and Параметры-. It
 * places one object per run of equal kept values and draws a line at the last run. Both need an
 * open Connection.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.DataServices.Realization;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Objects;
using Pelvira.Geometry;
using Pelvira.Runtime;
using TestTool;

namespace SymbolsTests
{
    class Library
    {
        /// <summary>
        /// Prints a one-line description of T_LIBRARY_CREATE_ALLSIZE.
        /// </summary>
        [CommandMethod("T_LIBRARY_CREATE", CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public void test000()
        {
            McContext.ShowNotification("T_LIBRARY_CREATE_ALLSIZE - Вставляет все типоразмеры указанного объекта.Сортировка по первой колонке таблицы ресурсов.");
        }

        [CommandMethod("T_LIBRARY_CREATE_ALLSIZE", CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public void test001()
        {
            Test.Initialize();
            Connection conn = new Connection();
            // When the connection is not open, nothing happens.
            if (conn.IsOpen)
            {
                /* Тестируемый объект */
                var selected = McObjectManager.SelectObjects("Выберите объект");
                // An empty selection, or a selected object that is not a McParametricObject, ends
                // the command without a message.
                if (selected == null || selected.Length == 0)
                {
                    return;
                }
                McParametricObject checked_obj = selected[0].GetObject() as McParametricObject;
                if (checked_obj == null)
                {
                    return;
                }
                /* Базовая параметрическая реализация */
                McParametricObject.ViewType viewType = checked_obj.RealView;
                // These display flags and the two view types are copied onto every placed object
                // after its implementation is processed.
                bool dimView = checked_obj.DimensionView;
                bool loc = checked_obj.LocalizedImplementation;
                bool sec = checked_obj.SectionView;
                bool simple = checked_obj.SimpleView;
                McParametricObject.ViewType viewXY = checked_obj.ViewInXY;
                // Shows the sample's real view type and XY view type, joined by "-".
                McContext.ShowNotification(viewType.ToString()+"-"+viewXY.ToString());
                /* Параметрическая реализация объекта */
                string impl = checked_obj.Implementation;
                /* Идентификатор объекта */
                long unid = checked_obj.ElementID;
                /* Координаты */
                double cood_x = checked_obj.Origin.X;
                // Start point: the sample's X and 100 units past its Y. cood_y goes back to this
                // height whenever a new column starts.
                double cood_y = checked_obj.Origin.Y+100;
                try
                {
                    /* Элемент из библиотеки */
                    Element element = conn.GetElement(unid);
              
                    // Each data table of the element is handled on its own, and the spacing and
                    // grouping column are recomputed for each table.
                    foreach (DBTable tableData in element.GetDataTables())
                    {
                        // Xoffset becomes the spacing in both directions, and offset holds the
                        // index of the grouping column.
                        double Xoffset = 0;
                        int offset = 0;
                        tableData.LoadAll();
                        tableData.ResetSorting();
                        List<string> Colname = new List<string>();
                        List<int> Type = new List<int>();
                        if (tableData.ColumnCount != 0)
                        {   
                            // Имена колонок и тип данных
                            for (int i = 0; i < tableData.ColumnCount; i++)
                            { 
                                DBTableColumnInfo column = tableData.getColData(i);
                                Colname.Add(column.strName); // Имена колонок 
                                Type.Add(column.lValueType); //  0 - String; 1 - double; 2- int
                            }
                            // выбор сортируемой колонки
                            for (int i = tableData.ColumnCount-1; i>=0; i--)
                            {
                                // The loop runs from the last column down, so offset ends at the
                                // lowest type-1 column. Types 2,1,0,1 give offset 1; with no
                                // type-1 column, offset stays 0.
                                if (Type[i] == 1 )
                                {
                                    offset = i;
                                }
                            }
                            // определение Смещения по оси X
                            for (int i = 0; i < tableData.RowsCount; i++)
                            {
                                for (int j = 0; j < tableData.ColumnCount; j++)
                                {
                                    // Finds the largest type-1 cell over the whole table; for
                                    // cells 35, 80 and 12, Xoffset becomes 80 before the margin is
                                    // added.
                                    if (Type[j] == 1 && (double)tableData.GetCell(i, j) > Xoffset)
                                    {
                                        Xoffset = (double)tableData.GetCell(i, j);
                                    }
                                }
                            }
                            // With the example above, 80 + 50 gives a spacing of 130.
                            Xoffset = Xoffset + 50;
                            McContext.ShowNotification(""+offset);
                            McContext.ShowNotification(""+Xoffset);
                             
                            // Grouping value of row 0, read before the loop starts.
                            double pred =(double)tableData.GetCell(0, offset);;
                            for (int i = 0; i < tableData.RowsCount; i++)
                            {   /* Получение списка объектов моделирования */
                                // Snapshot for this row alone, compared after placement to see
                                // whether an object appeared.
                                List<McObjectId> ids = Test.GetIds();
                                /* Объект вставки */
                                McParametricObject param_obj = new McParametricObject();
                                param_obj.Initialize(element.ID);
                                
                                // The sort on offset is set again on each pass, before row i's
                                // cells are read.
                                tableData.ResetSorting();
                                tableData.SortBy(offset);
                              
                                string snam = "";
                                double cur = (double)tableData.GetCell(i, offset);
                                // A change of group value starts the next column: x grows by
                                // Xoffset and y goes back to the start. With Xoffset 130 and
                                // values 4, 4, 6, the rows land at (X, Y+100), (X, Y+230) and
                                // (X+130, Y+100).
                                if (pred != cur)
                                {
                                    cood_x = cood_x + Xoffset;
                                    cood_y = checked_obj.Origin.Y + 100;
                                    pred = cur;
                                }
                                // Each column is applied to the object by name, and snam records
                                // "name=value;" pairs for the failure notice.
                                for (int j = 0; j < tableData.ColumnCount; j++)
                                {
                                    param_obj.Change(new ExValue(Colname[j], tableData.GetCell(i, j)), true);
                                    snam= snam+Colname[j] + "="+tableData.GetCell(i, j).ToString()+";";
                                }
                                
                                /* Координаты */
                                param_obj.Origin = new Point3d(cood_x, cood_y, 0);
                                // Colour and direction are set before placement, so they are in
                                // place when the object is added.
                                param_obj.DbEntity.Color = Test.trueColor;
                                param_obj.Direction = new Vector3d(1, 0, 0);
                                /* Вставка */
                                param_obj.PlaceObject(McEntity.PlaceFlags.AddToCurrentSpace | McEntity.PlaceFlags.SetPlanePlacement | McEntity.PlaceFlags.Concatenate);
                                // The implementation and view properties are applied after
                                // placement, with InvalidateView between the view-type settings
                                // and the flag settings.
                                param_obj.SetImplementationAndProcess(impl);
                                param_obj.RealView = viewType;
                                param_obj.ViewInXY = viewXY;
                                param_obj.InvalidateView();
                                param_obj.DimensionView = dimView;
                                param_obj.SectionView = sec;
                                param_obj.SimpleView = simple;
                                
                                // No new ids means the row produced nothing; the notice names the
                                // row index and all of its values.
                                if (Test.GetIds(ids).Count == 0)
                                { 
                                    McContext.ShowNotification("Не создан(" + i+"):"+ snam);
                                }
                                // The next object of the same group goes one Xoffset further along
                                // Y.
                                cood_y = cood_y + Xoffset;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        [CommandMethod("TEST_LIBRARY_CREATE_ELEMENT", CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public void test002()
        {
            Test.Initialize();
            Connection conn = new Connection();
            if (conn.IsOpen)
            {
                List<string> script = new List<string>();
                // Each returned row describes one element: UID, X and Y periods, and the include
                // and exclude column filters.
                List<Param> parameters = Test.getParams("UID;Период X;Период Y;Параметры+;Параметры-");

                double x=0;
                double y=100;
                foreach (Param p in parameters)
                {
                    try
                    {
                        // Rows with an empty UID are skipped without a message.
                        if (p.Value["UID"].Length > 0)
                        {
                            script.Clear();

                            // An empty Параметры+ cell splits into one empty string, and IndexOf
                            // of an empty string returns 0, so every column passes the filter.
                            string[] paramPlus = p.Value["Параметры+"].Split(';');
                            string[] paramMinus = p.Value["Параметры-"].Split(';');

                            // The parse follows the current culture; bad text throws, and the
                            // catch below moves on to the next row.
                            double xx = double.Parse(p.Value["Период X"]);
                            double yy = double.Parse(p.Value["Период Y"]);
                            // x accumulates, so periods of 150 and then 250 place the elements at
                            // x 150 and x 400; y restarts at 100.
                            x=x+xx;
                            y=100;
                            
                            /* Элемент из библиотеки */
                            Element element = conn.GetElement(Test.strHandleToLong(p.Value["UID"]));

                            foreach (DBTable tableData in element.GetDataTables())
                            {   
                                tableData.LoadAll();
                                tableData.ResetSorting();
                                List<int> paramList = new List<int>();
                                List<string> Colname= new List<string>();
                                List<int> Type = new List<int>();
                                if (tableData.ColumnCount != 0)
                                {   
                                    // Имена колонок и тип данных
                                    for (int i = 0; i < tableData.ColumnCount; i++)
                                    { 
                                        DBTableColumnInfo column = tableData.getColData(i);
                                        bool t = false;
                                        // A column is kept when its description contains any of
                                        // the texts listed in Параметры+.
                                        if (paramPlus.Length > 0)
                                        {
                                            for (int j = 0; j < paramPlus.Length; j++){ if (column.strDesc.IndexOf(paramPlus[j]) != -1) {t = true; }}
                                        }
                                        else {t = true;}
                                        if (t)
                                        {
                                            paramList.Add(i);
                                            Colname.Add(column.strName);
                                            Type.Add(column.lValueType);
                                        }
                                    }
                                }
                                else {McContext.ShowNotification("Таблицы не найдены");}
                                if (paramList.Count > 0)
                                {
                                    // Sorted on the first kept column before Параметры- is
                                    // applied.
                                    tableData.SortBy(paramList[0]);
                                    // отсечение колонок не подлежащих выводу
                                    foreach(string param in paramMinus)
                                    {
                                        // Removal runs backwards so that RemoveAt does not shift
                                        // indices still to be visited, and the three lists stay
                                        // aligned by position.
                                        for (int i = paramList.Count - 1; i >= 0; i--)
                                        {
                                            if (Colname[i].Equals(param))
                                            {
                                                paramList.RemoveAt(i);
                                                Colname.RemoveAt(i);
                                                Type.RemoveAt(i);

                                            }
                                        }
                                    }
                                    // First pass: startRow ends at the first row of the last run
                                    // of equal codes. Codes 1/a/, 1/a/, 2/b/ give startRow 2.
                                    int startRow=0;
                                    string prevPr = "";
                                    for (int i = 0; i < tableData.RowsCount; i++)
                                    {
                                        string code = "";
                                        foreach (int selectedCol in paramList)
                                        {code = code + tableData.GetCell(i, selectedCol).ToString()+"/";}
                                        if (!code.Equals(prevPr))
                                        {prevPr = code; startRow = i;}
                                    }
                                    // линия под тестируемым объектом
                                    prevPr = "";
                                    // Second pass: one object is placed per run of equal codes,
                                    // comparing each row only with the previous one.
                                    for (int i = 0; i < tableData.RowsCount; i++)
                                    {   /* Параметрический объект */
                                        McParametricObject param_obj = new McParametricObject();
                                        param_obj.Initialize(element.ID);
                                        string code = "";
                                        for (int c = 0; c < paramList.Count; c++)
                                        {
                                            /* Добавление таблицы параметров  */
                                             param_obj.Change(new ExValue(Colname[c], tableData.GetCell(i, paramList[c])), true);
                                             code = code + tableData.GetCell(i, paramList[c]).ToString()+"/";
                                        }
                                        
                                        // Rows that repeat the previous code build an object but
                                        // do not place it.
                                        if (!code.Equals(prevPr))
                                        {
                                            prevPr = code;
                                            /* Координаты */
                                            param_obj.Origin = new Point3d(x, y, 0);
                                            param_obj.Direction = new Vector3d(1, 0, 0);
                                            /* Вставка */
                                            param_obj.PlaceObject(McEntity.PlaceFlags.AddToCurrentSpace | McEntity.PlaceFlags.SetPlanePlacement | McEntity.PlaceFlags.Concatenate);
                                       
                                            // Вывод линии
                                            if (i == startRow)
                                            { /* Линия */
                                                // The line lies at y plus Период Y and spans one X
                                                // period. It is drawn only for the object that opens
                                                // the last run.
                                                DbLine line = new DbLine() { Line = new LineSeg3d(new Point3d(x, y+yy, 0), new Point3d(x+xx, y+yy, 0)) };
                                                line.DbEntity.Color = Test.trueColor;
                                                line.DbEntity.LineWeight = 1;
                                                line.DbEntity.AddToCurrentDocument();
                                            }
                                            // y moves on only when an object was placed.
                                            y = y + yy;
                                        }
                                    }
                                }
                                else {McContext.ShowNotification("Столбцы не найдены");}
                            }                        
                        }
                    } 
                    catch (Exception e)
                    {
                    }
                }
            }
        }
    }
}
