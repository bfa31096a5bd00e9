/*
 * Test helpers that drive a CAD document from automated test scripts. They read parameter rows
 * from tables on the TEST layer, write results and object handles back into those tables, and
 * report pass or fail through registry values and console output. getParams must run before the
 * helpers that read listParams, since those take its first entry. GetIds can take a snapshot of
 * object ids and return only the ids that are new since it, so getListBefore followed by
 * getListAfter yields the objects created between the two calls. ExecuteCommand runs a platform
 * command on the calling thread while a second thread replays scripted window, command and
 * selection steps, and the handle and position helpers build such steps from object handles.
 */
using System;
using System.Drawing;
using System.Net;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using System.Threading;
using System.Drawing.Imaging;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Symbols;
using Pelvira.Symbols.Tables;
using System.Diagnostics;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using System.Windows;

namespace TestTool 
{
    /// <summary>
    /// Data holder for one status record: a numeric id, a name and a closed flag.
    /// </summary>
    class Status
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool is_closed { get; set; }
    }

    /// <summary>
    /// Holds a list of Status records in the field issue_statuses, which starts as an empty list.
    /// </summary>
    class Statuses
    {
        public List<Status> issue_statuses = new List<Status>();
    }


    /// <summary>
    /// Pairs an issue id with its Status record.
    /// </summary>
    class Issue
    {
        public int id { get; set; }
        public Status status {get; set;}
    }

    /// <summary>
    /// Wraps a single Issue under the property name issue.
    /// </summary>
    class Issues
    {
        public Issue issue { get; set; }
    }

    /// <summary>
    /// One parameter row read from a TEST table: the column names asked for, the table, where each
    /// name sits in its header row, and the cell texts of the selected data row.
    /// </summary>
    public class Param: ICloneable
    {
        /// <summary>
        /// Column names in the order they were given, as split from a semicolon-separated string.
        /// </summary>
        public List<string> Key { get; set; } = new List<string>();
        public McObjectId Table{get; set;} = new McObjectId();
        /// <summary>
        /// Maps each column name to its index in the table's header row; getParams sets it to -1
        /// before searching, so a name not found in the header keeps -1.
        /// </summary>
        public Dictionary <string, int> Column { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Maps each column name to the cell text of the selected data row.
        /// </summary>
        public Dictionary <string, string> Value { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Index of the selected data row in the table; row 0 is the header, so data rows start at
        /// 1.
        /// </summary>
        public int Row { get; set; } = 0;

        /// <summary>
        /// Builds new Key, Column and Value collections, so later changes to this instance do not
        /// show in the clone; getParams reuses one Param for every row and adds a clone for each,
        /// which depends on this.
        /// </summary>
        public object Clone() 
        {
            List<string> key = new List<string>(Key);
            var Table = this.Table;
            Dictionary <string, int> column = new Dictionary <string, int>(Column);
            Dictionary <string, string> value = new Dictionary <string, string>(Value);
            var Row = this.Row;
            return new Param()
            {
                Key = key,
                Table = Table,
                Column = column,
                Value = value,
                Row = Row,
            };
        }
    }
    public class Test
    {
        /// <summary>
        /// Fill colours that callers can pass to setColorTable or setColorRowParam.
        /// </summary>
        public static Color trueColor = Color.GreenYellow;
        public static Color falseColor = Color.Red;
        public static Color usedColor = Color.Aqua;

        /// <summary>
        /// Id snapshots: listBefore is filled by getListBefore and listAfter by getListAfter with
        /// the ids that are not in listBefore.
        /// </summary>
        public static List<McObjectId> listBefore = new List<McObjectId>();
        public static List<McObjectId> listAfter = new List<McObjectId>();
        
        /// <summary>
        /// Last row number taken from the prompt in getParams, 1 when the answer is empty or not an
        /// integer.
        /// </summary>
        public static int rowIndex = 1;
        /// <summary>
        /// Rows chosen by the last getParams call; setColorRowParam, setTextToTable and the id-only
        /// setHandleToTable overload work on its first entry and fail with an index error when it
        /// is empty.
        /// </summary>
        public static List<Param> listParams = new List<Param>();

        public static void getListBefore()
        {
            listBefore = GetIds();
        }

        /// <summary>
        /// If getListBefore was never called, listBefore is still the empty starting list, so every
        /// current object counts as new.
        /// </summary>
        public static void getListAfter()
        {
            listAfter = GetIds(listBefore);
        }

        /// <summary>
        /// Asks for a row number, finds every TEST-layer table whose header row holds all the given
        /// column names, and returns one cloned Param per selected data row, with the cell texts
        /// for those names.
        /// </summary>
        public static List<Param> getParams(string text)
        {
            var inputJig = new InputJig();
            // An empty answer or one that is not an integer falls back to row 1; 0 selects every
            // data row.
            string result = inputJig.GetText("Номер строки параметров, 0 - все (1)");
            if(result != "")
            {
				try
				{
					rowIndex = int.Parse(result);
				}
				catch (System.Exception)
				{
        			rowIndex = int.Parse("1");
				}
            }
			else
			{
       			rowIndex = int.Parse("1");
			}
            // The number is saved in the registry under TESTINDEX, and the value read back from
            // there below is the one used for selection.
            Windows.SetRegistryValue("TESTINDEX", rowIndex.ToString());

            List<Param> reslist = new List<Param>();
            // Column names are separated by ';'; a trailing ';' would add an empty name, which
            // loadTestTable avoids by trimming before calling.
            List<string> keyList = text.Split(';').ToList();
            Param param = new Param();
            McContext.ShowNotification("----------");
            McContext.ShowNotification("Используемые колонки:");
            foreach(string key in keyList)
            {
                McContext.ShowNotification(key);
                param.Key.Add(key);
            }
            McContext.ShowNotification("----------");

            // Only tables on the TEST layer are searched, in the order the filter returns them.
            List<McObjectId> tables = GetIds(McTable.TypeID, "TEST");
            
            string index = Windows.GetRegistryValue("TESTINDEX");
            int TESTINDEX = 0;
            if(index != "")
            {
                TESTINDEX = int.Parse(index);
            }

            // currentindex numbers data rows across all matching tables in turn, so TESTINDEX is a
            // global row number: with tables of 3 and 2 data rows, TESTINDEX 4 selects row 1 of
            // the second table.
            int currentindex = 0;
            if(tables.Count != 0)
            {
                foreach(McObjectId tableId in tables)
                {
                    param.Table = tableId;
                    foreach(string key in param.Key)
                    {
                        // The same Param is reused for every table, so each key is reset to -1
                        // before this table's header is searched.
                        param.Column[key] = -1;
                    }
    
                    McTable mcTable = tableId.GetObject() as McTable;
                    // Row 0 holds the column names; if a name appears in two header cells, the
                    // later column wins.
                    McTable.Row row = mcTable.Rows[0];
                    for(int i=0; i<row.Cells.Count; i++)
                    {
                        bool keyFound = false;
                        foreach(string key in param.Key)
                        {
                            if(row.Cells[i].Value == key)
                            {
                                keyFound = true;
                            }
                        }

                        if(keyFound)
                        {
                            param.Column[row.Cells[i].Value] = i;
                        }
                    }

                    // A table is used only if every key was found in its header; otherwise a
                    // notification is shown and its rows are not counted.
                    bool Flag = true;
                    foreach(string key in param.Key)
                    {
                        if(param.Column[key] == -1)
                        {
                            Flag = false;
                        }
                    }

                    if(Flag)
                    {
                        // j starts at 1 to skip the header row.
                        for (int j=1; j<mcTable.Rows.Count; j++)
                        {
                            currentindex++;
							bool tmpFlag = true;
            				// TESTINDEX 0 keeps every row; any other value keeps only the row
            				// whose running number equals it.
            				if(TESTINDEX != 0)
							{
								if(currentindex != TESTINDEX)
                				{
                    				tmpFlag = false;
                				}
							}
            				if(tmpFlag)
							{
								param.Row = j;
                    			McTable.Row rowj = mcTable.Rows[j];
                    			foreach(string key in param.Key)
                    			{
                        			if(param.Column[key] != -1)
                        			{
                            			param.Value[key] = rowj.Cells[param.Column[key]].Value;
                        			}
                        			else
                        			{
                            			param.Value[key] = "";
                        			}
                    			}
                    			// A clone is stored because param is overwritten for the next row
                    			// and table.
                    			reslist.Add((Param)param.Clone());
							}
                        }
                    }
                    else
                    {
                        McContext.ShowNotification("Ошибка - Не все Используемые колонки существуют");
                    }
                }
            }
            // The result is also kept in the static listParams for the single-row helpers.
            listParams = reslist;
            return reslist;
        }
        
        /// <summary>
        /// Creates a new TEST table from a CSV file. Keys may have the form name#value, which gives
        /// a column whose data cells all hold value. CSV lines that match a row already returned by
        /// getParams are skipped.
        /// </summary>
        public static void loadTestTable(string CSV, string text)
        {
            Initialize();

            McTable mcTable = new McTable();
            // Putting the table on the TEST layer lets later getParams calls find it.
            mcTable.DbEntity.Layer = "TEST";

            List<string> keyList = text.Split(';').ToList();
            // One column per key and a single header row that first receives the full key text,
            // #value part included.
            mcTable.Columns.AddRange(0, keyList.Count);
            mcTable.Rows.AddRange(0, 1);
            for(int i=0; i<keyList.Count; i++)
            {
                mcTable[0,i].Value = keyList[i];
            }

            // Keys are stripped of their "#value" part so getParams looks up plain column names.
            // For example, "A;B#5" becomes "A;B".
            string keyFull = "";
            for(int i=0; i<keyList.Count; i++)
            {
                int index = keyList[i].IndexOf("#");
                if(index != -1)
                {
                    keyFull += keyList[i].Substring(0, index) + ";";
                }
                else
                {
                    keyFull += keyList[i] + ";";                    
                }
            }

            // This call prompts for a row number and replaces the static listParams; only the rows
            // it selects are used for the duplicate check below.
            List<Param> listParams = getParams(keyFull.TrimEnd(';'));

            using (var reader = new System.IO.StreamReader(CSV, System.Text.Encoding.Default))
            {
                // The first CSV line is the header row, split on ';' like the data lines.
                string line = reader.ReadLine();
                string[] data = line.Split(';');
                int countcolumn = 0;
                // colIndex maps each CSV column to the position of the key with exactly the same
                // text, or -1 when no key matches; the last matching key wins.
                int[] colIndex = new int[0];
                System.Array.Resize(ref colIndex, data.Length);
                for(countcolumn = 0; countcolumn < data.Length; ++countcolumn)
                {
                    colIndex[countcolumn] = -1;
                    for(int i=0; i<keyList.Count; i++)
                    {
                        if(data[countcolumn] == keyList[i])
                        {
                            colIndex[countcolumn] = i;
                        }
                    }
                }

                // countcolumn is reused from here on as the number of data rows added to the new
                // table, which is also the index of the last one.
                countcolumn = 0;
                while((line = reader.ReadLine() )!= null)
                {
                    string[] dataline = line.Split(';');
                    bool smcount = true;
                    foreach(Param param in listParams)
                    {
                        // identical counts the CSV columns that either have no key or equal that
                        // row's stored value; when every column counts, the line repeats an
                        // existing row.
                        int identical = 0;
                        for(int i=0; i<colIndex.Length; i++)
                        {
                            if(colIndex[i] != -1)
                            {
                                if(dataline[i] == param.Value[keyList[colIndex[i]]])
                                {
                                    identical += 1;
                                }
                            }
                            else
                            {
                                identical += 1;
                            }
                        }
                        if(identical == colIndex.Length)
                        {
                            smcount = false;
                        }
                    }
                    // A line that matched no existing row gets a new table row, filled only in the
                    // columns that have a key.
                    if(smcount)
                    {
                        mcTable.Rows.Add();
                        countcolumn += 1;

                        for(int i=0; i<colIndex.Length; i++)
                        {
                            if(colIndex[i] != -1)
                            {
                                mcTable[countcolumn,colIndex[i]].Value = dataline[i];
                            }
                        }
                    }
                }
            }

            // For name#value keys the header is cut back to name and every data row gets value,
            // replacing what the CSV gave: "B#5" leaves header "B" and "5" in each data row.
            for(int i=0; i<keyList.Count; i++)
            {
                int index = keyList[i].IndexOf("#");
                if(index != -1)
                {
                    mcTable[0,i].Value = keyList[i].Substring(0, index);
                    string value = keyList[i].Substring(index+1, keyList[i].Length - index - 1);
                    for(int j=1; j<mcTable.Rows.Count; j++)
                    {
                        mcTable[j,i].Value = value;
                    }
                }
            }

            // The table is added to the document only when at least one data row was added; with
            // only the header it is not added.
            if(mcTable.Rows.Count > 1)
            {
                mcTable.DbEntity.AddToCurrentDocument();
            }
        }

        /// <summary>
        /// Writes to the cell at the Param's row and at the index recorded for the column name; a
        /// name missing from Column throws KeyNotFoundException.
        /// </summary>
        public static void setValueTable(Param param, string column, string value)
        {
            var mcTable = param.Table.GetObject() as McTable;
            mcTable[param.Row, param.Column[column]].Value = value;
        }

        /// <summary>
        /// Fills every cell of the Param's row with the colour, then updates the table entity once
        /// after the loop.
        /// </summary>
        public static void setColorTable(Param param, Color color)
        {
            var mcTable = param.Table.GetObject() as McTable;
            if(IsDebug())
            {
                McContext.ShowNotification("TrueColor в " + param.Row.ToString() + " строке");
            }
            for(int i=0; i < mcTable.Columns.Count; i++)
            {
                mcTable[param.Row, i].FillColor = color;
            }
            mcTable.DbEntity.Update();
        }

        /// <summary>
        /// Same as setColorTable, but for the first row in listParams.
        /// </summary>
        public static void setColorRowParam(Color color)
        {
            Param param = listParams[0];
            var mcTable = param.Table.GetObject() as McTable;
            if(IsDebug())
            {
                McContext.ShowNotification(color.ToString() + " в " + param.Row.ToString() + " строке");
            }
            for(int i=0; i < mcTable.Columns.Count; i++)
            {
                mcTable[param.Row, i].FillColor = color;
            }
            mcTable.DbEntity.Update();
        }

        /// <summary>
        /// Writes text into the named column of the first row in listParams.
        /// </summary>
        public static void setTextToTable(string column, string text)
        {
            Param param = listParams[0];

            var mcTable = param.Table.GetObject() as McTable;
            if(mcTable != null)
            {
                // Errors such as an unknown column name are caught and shown only in debug mode.
                try
                {
                    if(IsDebug())
                    {
                        McContext.ShowNotification("Заполняем: " + param.Row.ToString() + ":" + param.Column[column].ToString());
                    }
                    mcTable[param.Row, param.Column[column]].Value = text;
                }
                catch(Exception e)
                {
                    if(IsDebug())
                    {
                        McContext.ShowNotification(e.Message);
                    }
                }
            }
            else
            {
                if(IsDebug())
                {
                    McContext.ShowNotification("Не подсоеденились к таблице");
                }
            }
        }

        /// <summary>
        /// Looks up the entity for the id and adds its handle to the first row in listParams.
        /// </summary>
        public static void setHandleToTable(string column, McObjectId ID)
        {
            McDbEntity dbObj = ID.GetObjectOfType<McDbEntity>();
            setHandleToTable(listParams[0], column, dbObj);
        }

        /// <summary>
        /// Adds the entity's handle, as "0x" followed by uppercase hex, to the named cell of the
        /// Param's row; a cell that already has text gets ";" and the new handle appended.
        /// </summary>
        public static void setHandleToTable(Param param, string column, McDbEntity dbObj)
        {
            long hveh = 0;
            McObjectId unuse = McObjectId.Null;
            if(dbObj != null) 
            { 
                McObjectId id = dbObj.ID;
                // ToHandle fills hveh with the numeric handle; the second output is not used here.
                id.ToHandle(ref hveh, ref unuse);

                if(IsDebug())
                {
                    McContext.ShowNotification("Хендл:0x" + hveh.ToString("X"));
                }

                var mcTable = param.Table.GetObject() as McTable;
                if(mcTable != null)
                {
                    try
                    {
                        if(IsDebug())
                        {
                            McContext.ShowNotification("Заполняем: " + param.Row.ToString() + ":" + param.Column[column].ToString());
                        }
                        // Appending keeps earlier handles: a cell holding "0x1A", given handle
                        // 0x2B, becomes "0x1A;0x2B".
                        string text = mcTable[param.Row, param.Column[column]].Value;
                        if(text != "")
                        {
                            mcTable[param.Row, param.Column[column]].Value = text + ";0x" + hveh.ToString("X");
                        }
                        else
                        {
                            mcTable[param.Row, param.Column[column]].Value = "0x" + hveh.ToString("X");
                        }
                    }
                    catch(Exception e)
                    {
                        if(IsDebug())
                        {
                            McContext.ShowNotification(e.Message);
                        }
                    }
                }
                else
                {
                    if(IsDebug())
                    {
                        McContext.ShowNotification("Не подсоеденились к таблице");
                    }
                    // Returns without writing when the table id does not resolve to a McTable.
                    return;
                }
            }
            else
            {
                if(IsDebug())
                {
                    McContext.ShowNotification("Не найден объект для добавления в таблицу");
                }
                return;
            }
        }

        public static void setHandleToTable(Param param, string column, McObjectId id)
        {
            McDbEntity dbObj = id.GetObjectOfType<McDbEntity>();
            setHandleToTable(param, column, dbObj);
        }

        /// <summary>
        /// Marks the test as failed: shows a notification, stores resultType "0" and the message in
        /// the registry, and writes "0" to the console.
        /// </summary>
        public static void testError(string text)
        {
            McContext.ShowNotification("TESTERROR - " + text);
            Windows.SetRegistryValue("resultType", "0");
            Windows.SetRegistryValue("resultMessage", text);
            Console.Write("0");
        }

        /// <summary>
        /// Reports failure with an empty message.
        /// </summary>
        public static void testError()
        {
            testError("");
        }

        /// <summary>
        /// Marks the test as passed, like testError but storing and printing "1".
        /// </summary>
        public static void testSuccess(string text)
        {
            McContext.ShowNotification("TESTSUCCES - " + text);
            Windows.SetRegistryValue("resultType", "1");
            Windows.SetRegistryValue("resultMessage", text);
            Console.Write("1");
        }

        /// <summary>
        /// Reports success with an empty message.
        /// </summary>
        public static void testSuccess()
        {
            testSuccess("");
        }

        /// <summary>
        /// Returns the ids of objects matching an optional type and layer; when idsBefore is given,
        /// it returns only those not in it.
        /// </summary>
        public static List<McObjectId> GetIds(List<McObjectId> idsBefore, Guid TypeID, string Layer) 
        {
            // Создаем фильтр объектов
            ObjectFilter filter = new ObjectFilter();
            // Выбираем все объекты.
            filter.AllObjects = true;
            // Указываем тип и слой объектов и получаем идентификаторы.
            if (TypeID != Guid.Empty) filter.AddType(TypeID);
            // Guid.Empty for the type and null for the layer each leave that filter out, so both
            // together select all objects.
            if (Layer != null) filter.AddLayer(Layer);
            
            List<McObjectId> idsAfter = filter.GetObjects();
            
            List<McObjectId> newIds = new List<McObjectId>();
            
            // A null baseline means no comparison: every matching id is returned.
            if (idsBefore == null) 
            {
                return idsAfter;
            }
            
            // A HashSet makes each lookup fast for large baselines; it matches ids by McObjectId's
            // own equality.
            var idsBeforeSet = new HashSet<McObjectId>(idsBefore);
            
            // New ids keep the order in which the filter returned them.
            foreach (var id in idsAfter) 
            {
                if (!idsBeforeSet.Contains(id)) 
                {
                    newIds.Add(id);
                }
            }
            return newIds;
        }

        /// <summary>
        /// The overloads below pass Guid.Empty, a null layer or a null baseline for the arguments
        /// they lack, each of which turns off that filter or the comparison.
        /// </summary>
        public static List<McObjectId> GetIds(List<McObjectId> idsBefore, Guid TypeID) 
        {
            return GetIds(idsBefore, TypeID, null);
        }

        public static List<McObjectId> GetIds(List<McObjectId> idsBefore, string Layer) 
        {
            return GetIds(idsBefore, Guid.Empty, Layer);
        }

        public static List<McObjectId> GetIds(Guid TypeID, string Layer)
        {
            return GetIds(null, TypeID, Layer);
        }

        public static List<McObjectId> GetIds(List<McObjectId> idsBefore)
        {
            return GetIds(idsBefore, Guid.Empty, null);
        }

        public static List<McObjectId> GetIds(Guid TypeID) 
        {
            return GetIds(null, TypeID, null);
        }

        public static List<McObjectId> GetIds(string Layer) 
        {
            return GetIds(null, Guid.Empty, Layer);
        }

        public static List<McObjectId> GetIds()
        {
            return GetIds(null, Guid.Empty, null);
        }
        
        /// <summary>
        /// Resets the colour of every entity, then the fill colour of every cell in every table in
        /// the document, to fixed ARGB values, updating each object after its change.
        /// </summary>
        public static void ClearColorStyle() 
        {
            // The two passes have separate try blocks, so a failure while resetting entities still
            // lets the tables be reset; within a pass, the first exception stops the remaining
            // objects.
            try
            {
                List<McObjectId> Objects = GetIds();
            
                foreach (McObjectId Object in Objects) 
                {
                    McDbEntity entity = Object.GetObjectOfType<McDbEntity>();
                    entity.Color = Color.FromArgb(-33554432);
                    entity.Update();
                }
            }
            catch (Exception ex)
            {
                McContext.ShowNotification("Error clear color style:" + ex.Message);
            }

            try
            {
                List<McObjectId> Tables = GetIds(McTable.TypeID);
            
                foreach (McObjectId Table in Tables) 
                {
                    McTable mcTable = Table.GetObjectOfType<McTable>();
                    for(int i=0; i<mcTable.Rows.Count; i++)
                    {
                        for(int j=0; j<mcTable.Columns.Count; j++)
                        {
                            mcTable[i, j].FillColor = Color.FromArgb(-2);
                        }
                    }
                    mcTable.DbEntity.Update();
                }
            }
            catch(Exception ex)
            {
                McContext.ShowNotification("Error clear color style table:" + ex.Message);
            }
        }

        /// <summary>
        /// Parses a hex handle with or without a "0x" prefix: both "0x1F" and "1F" give 31. The
        /// prefix is cut off by splitting on 'x', because NumberStyles.HexNumber does not accept
        /// it.
        /// </summary>
        public static long strHandleToLong(string str)
        {
            if(str.IndexOf("0x") == -1)
            {
                return Int64.Parse(str, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                return Int64.Parse(str.Split('x')[1], System.Globalization.NumberStyles.HexNumber);
            }
        }

        /// <summary>
        /// Returns true when each object of the first list has an equal object in the second list;
        /// the check runs one way only, and an empty first list gives true.
        /// </summary>
        public static Boolean compareObjects(List<McObjectId> lObjID1, List<McObjectId> lObjID2)
        {
            Boolean result = true;
            foreach (McObjectId objID1 in lObjID1)
            {
                bool is_id = false;
                foreach (McObjectId objID2 in lObjID2)
                {
                    // Compares the objects the ids resolve to with Equals, not the ids themselves,
                    // and scans the whole second list even after a match.
                    if (objID1.GetObject().Equals(objID2.GetObject())){is_id = true;}
                }
                result = result & is_id;
            }
            return result;
        }

        /// <summary>
        /// Makes sure the TEST layer exists, creating it in blue when missing, and sets the system
        /// variable DBMOD to 0.
        /// </summary>
        public static void Initialize()
        {
            
            // Создаем слой TEST
            McLayer mc_layer_tt = McObjectManager.CurrentStyle.GetLayer("TEST");

            if(mc_layer_tt == null)
            {
                mc_layer_tt = McObjectManager.CurrentStyle.CreateLayer("TEST");
                mc_layer_tt.Color = Color.Blue;
            }

		    McNativeGate.SetSystemVariable(SystemVariable.DBMOD, 0);
        }

        /// <summary>
        /// The API key comes from the registry value RedmineAPI; an empty key returns false before
        /// any request is made.
        /// </summary>
        public static bool getIssueStatus(int idIssue)
        {
            var API = Windows.GetRegistryValue("RedmineAPI");
            if (API == "")
            {
                return false;
            }

            var request = (HttpWebRequest)WebRequest.Create("https://tracker.example/issue_statuses.json?key=" + API);

            var response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var receiveStream = response.GetResponseStream();
                var readStream = new StreamReader(receiveStream);
                var res = readStream.ReadToEnd();

                readStream.Close();
                receiveStream.Close();
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }
            response.Close();

            request = (HttpWebRequest)WebRequest.Create("https://tracker.example/issues/" + idIssue.ToString() + ".json?key=" + API);
            
            response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var receiveStream = response.GetResponseStream();
                var readStream = new StreamReader(receiveStream);
                var res = readStream.ReadToEnd();

                readStream.Close();
                receiveStream.Close();

                return false;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }
            response.Close();
            
            return false;
        }

        /// <summary>
        /// Waits wait milliseconds, then runs each scripted step after a further wait2 pause and
        /// returns the joined text of the window steps.
        /// </summary>
        public static string winParams(List<string> list, int wait, int wait2)
        {
            string MessageBoxResult = "";
            Thread.Sleep(wait);
            foreach(String current in list)
            {
                Thread.Sleep(wait2);
                // The first character selects the action: 'w' window action, 'c' command, 's'
                // object selection; the payload starts at index 2, after the letter and a
                // separator, so "c LINE" passes "LINE". Other letters are ignored.
                if(current[0] == 'w')
                {
                    MessageBoxResult += Windows.winAction(current.Substring(2));
                }
                if(current[0] == 'c')
                {
                    Windows.executeCommand(current.Substring(2));
                }
                if(current[0] == 's')
                {
                    Windows.selectObject(current.Substring(2));
                }
            }
            return MessageBoxResult;
        }

        
        /// <summary>
        /// Like winParams but with the console variants, and without the 's' selection step.
        /// </summary>
        public static string winParamsConsole(List<string> list, int wait, int wait2)
        {
            string MessageBoxResult = "";
            Thread.Sleep(wait);
            foreach(String current in list)
            {
                Thread.Sleep(wait2);
                if(current[0] == 'w')
                {
                    MessageBoxResult += Windows.winActionConsole(current.Substring(2));
                }
                if(current[0] == 'c')
                {
                    Windows.executeCommandConsole(current.Substring(2));
                }
            }
            return MessageBoxResult;
        }

        /// <summary>
        /// Runs the scripted steps on a new thread while the calling thread runs the command, then
        /// returns the text the steps collected.
        /// </summary>
        public static string ExecuteCommand(string command, string param, List<string> list, int wait, int wait2)
        {
            string res = "";
            Thread newThread = new Thread(delegate()
            { 
                res = winParams(list, wait, wait2);
            });
            // The thread starts before the command is sent, so the scripted steps run while the
            // command is running.
            newThread.Start();
            // An empty command skips the command, and only the scripted steps run.
            if(command != "")
            {
                McContext.TestExecuteCommand(command, param);
            }
            // Join waits for every scripted step, so res is complete when it is returned.
            newThread.Join();
            return res;
        }

        /// <summary>
        /// The overloads below default the pauses to 100 ms and the command parameter to an empty
        /// string.
        /// </summary>
        public static string ExecuteCommand(string command, string param, List<string> list, int wait)
        {
            return ExecuteCommand(command, param, list, wait, 100);
        }

        public static string ExecuteCommand(string command, string param, List<string> list)
        {
            return ExecuteCommand(command, param, list, 100, 100);
        }

        public static string ExecuteCommand(string command, List<string> list)
        {
            return ExecuteCommand(command, "", list, 100, 100);
        }

        public static string ExecuteCommand(List<string> list)
        {
            return ExecuteCommand("", "", list, 100, 100);
        }

        /// <summary>
        /// Parses "x,y,z" into a point with Double.Parse, which uses the current culture; fewer
        /// than three parts throw an index error.
        /// </summary>
        public static Point3d PointFromStr(string point)
        {
            string[] points = point.Split(',');
            return new Point3d(Double.Parse(points[0]), Double.Parse(points[1]), Double.Parse(points[2]));
        }

        /// <summary>
        /// Converts degrees to radians: 180 gives π.
        /// </summary>
        public static double DegreeToRadian(double angle)
        {
            return Math.PI * angle / 180.0;
        }

        public static void Send(string text)
        { 
            Windows.executeCommandConsole(text);
        }

        /// <summary>
        /// Runs the text through cmd.exe /c and waits for it to finish, throwing its output away.
        /// </summary>
        public static void winExec(string text)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd.exe", "/c " + text);

            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.UseShellExecute = false;

            Process proc = new Process();
            proc.StartInfo = procStartInfo;
            proc.Start();
            // Reading stdout to the end before WaitForExit stops the process from blocking on a
            // full output pipe.
            proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
        }
        
        public static void DebugOn()
        {
            Windows.DebugOn();
        }

        public static void DebugOff()
        {
            Windows.DebugOff();
        }

        /// <summary>
        /// Debug mode controls whether the helpers in this class show extra notifications.
        /// </summary>
        public static bool IsDebug()
        {
            return Windows.IsDebug();
        }

        /// <summary>
        /// Builds a winParams step for the object with this handle: points give a selection step at
        /// their screen position followed by {Left}, circles give a command step with their centre
        /// coordinates, and anything else gives a command step with the handle text.
        /// </summary>
        public static string getCmdClickPointFromHandle(string handle)
        {
            McObjectId id = McObjectId.FromHandle(Test.strHandleToLong(handle), McDocument.ActiveDocument.ID);
            if(id.IdentifiesObjectOfType<DbPoint>())
            {
                return "s " + getStringWorldPositionFromPoint(handle) + "{Left}";
            }
            else if(id.IdentifiesObjectOfType<DbCircle>())
            {
                return "c " + getStringPositionFromPoint(handle) + "{Enter}";
            }
            else
            {
                return "c " + handle + "{Enter}";
            }
            
        }

        /// <summary>
        /// Returns the screen pixel position of a point, or of a circle's centre; other object
        /// types use the origin.
        /// </summary>
        public static System.Drawing.Point getWorldPositionFromPoint(string handle)
        {
            NativeView pView = McDocumentsManager.GetActiveSheet().ActiveView;

            System.Drawing.Point position = new System.Drawing.Point(0, 0);
            Point3d p = new Point3d(0.0, 0.0, 0.0);
            McObjectId id = McObjectId.FromHandle(Test.strHandleToLong(handle), McDocument.ActiveDocument.ID);
            if(id.IdentifiesObjectOfType<DbPoint>())
            {
                DbPoint points = id.GetObjectOfType<DbPoint>();
                p = points.Position;
            }
            else if(id.IdentifiesObjectOfType<DbCircle>())
            {
                DbCircle circle = id.GetObjectOfType<DbCircle>();
                p = circle.Center;
            }
            // WorldToDc gives coordinates inside the view; adding the view window's left and top
            // edges from GetWindowRect turns them into screen coordinates.
            pView.WorldToDc(p, out position);
            
            Windows.RECT rect;
            Windows.GetWindowRect(pView.Handle, out rect);

            position.X = position.X + rect.left;
            position.Y = position.Y + rect.top;
            return position;
        }

        public static string getStringWorldPositionFromPoint(string handle)
        {
            var position = getWorldPositionFromPoint(handle);
            // Formats the position as "X,Y", for example "640,480"; any decimal comma becomes a
            // dot before ';' is turned into ','.
            return (position.X.ToString() + ";" + position.Y.ToString()).Replace(",", ".").Replace(";", ",");
        }

        /// <summary>
        /// Returns the world position of a point, or the centre of a circle; other object types
        /// give the origin.
        /// </summary>
        public static Point3d getPositionFromPoint(string handle)
        {
            Point3d p = new Point3d(0.0, 0.0, 0.0);
            McObjectId id = McObjectId.FromHandle(Test.strHandleToLong(handle), McDocument.ActiveDocument.ID);
            if(id.IdentifiesObjectOfType<DbPoint>())
            {
                DbPoint points = id.GetObjectOfType<DbPoint>();
                p = points.Position;
            }
            else if(id.IdentifiesObjectOfType<DbCircle>())
            {
                DbCircle circle = id.GetObjectOfType<DbCircle>();
                p = circle.Center;
            }
            return p;
        }

        public static string getStringPositionFromPoint(string handle)
        {
            Point3d p = getPositionFromPoint(handle);
            // Joins X, Y and Z with ';', changes decimal commas to dots, then ';' to ',', so in a
            // culture that uses decimal commas "1,5;2;0" becomes "1.5,2,0".
            return (p.X.ToString() + ";" + p.Y.ToString() + ";" + p.Z.ToString()).Replace(",", ".").Replace(";", ",");
        }

        /// <summary>
        /// Resolves the handle to an entity and asks the active view to make it visible, passing a
        /// factor of 1.0.
        /// </summary>
        public static void zoom(string handle)
        {
            NativeView pView = McDocumentsManager.GetActiveSheet().ActiveView;

            McObjectId id = McObjectId.FromHandle(Test.strHandleToLong(handle), McDocument.ActiveDocument.ID);
            McDbEntity entity = id.GetObjectOfType<McDbEntity>();
            pView.MakeObjectVisible(entity.ID, 1.0);
        }
    }
}
