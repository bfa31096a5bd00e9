using Pelvira;
using Pelvira.DataServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace McNet3dCmnObjects
{
    /// <summary>
    /// Логика обработки таблицы сварных швов из БД
    /// </summary>
    internal static class WeldDbHandler
    {
        /// <summary>
        /// This is the fixed element id of the weld table in the reference database.
        /// GetRowsFromTable reads the first data table of that element.
        /// </summary>
        public const long TABLE_DB_ID = 5532517822746079731L; // Таблица с сварным швом из БД

        // Колонки из таблицы БД (названия должны точно соответствовать)
        private const string WELD_SYMBOL_COL_NAME = "type";
        private const string WELD_LEG_COL_NAME = "s";
        private const string MASS_GOST1_COL_NAME = "massa1"; // не трогать, жестко задано
        private const string MASS_GOST2_COL_NAME = "massa2"; // не трогать, жестко задано


        // Возвращение таблицы сварных швов
        public static WeldTable GetWeldTable()
        {

            // The column order here fixes the positions WeldTable reads: symbol at 0, leg at 1,
            // mass for the first standard at 2, and mass for the second at 3.
            var rows = GetRowsFromTable(new string[] { WELD_SYMBOL_COL_NAME, WELD_LEG_COL_NAME, MASS_GOST1_COL_NAME, MASS_GOST2_COL_NAME });

            // A missing element or table gives an empty table rather than null, so callers can
            // query it without checks.
            return new WeldTable(rows ?? new List<object[]>());
        }

        /// <summary>
        /// Возвращает массу шва по ГОСТ и габариту сварного шва
        /// </summary>
        /// <param name="symbol">Условное обозначение шва</param>
        /// <param name="weldLeg">Катет шва</param>
        /// <param name="WeldGOST">ГОСТ шва</param>
        /// <returns></returns>
        public static double GetWeldMassCoefficient(string symbol, double weldLeg, string WeldGOST)
        {
            // The whole table is reloaded from the database on every call.
            WeldTable weldTableMassCoefs = GetWeldTable();

            var symbolRows = weldTableMassCoefs.GetRowsBySymbol(symbol);

            // Leg sizes are matched by exact double equality, so 4.0 matches a stored 4 but not
            // 3.9999. When nothing matches, FirstOrDefault returns a default row, which IsNull
            // detects.
            WeldTable.WeldTableRow row = symbolRows.FirstOrDefault(row => row.Leg.Equals(weldLeg));
            if (row.IsNull())
            {
                return -1;
            }

            var gost3 = Resources.Strings.WeldGOST3;
            var gost2 = Resources.Strings.WeldGOST2;

            // The WeldGOST3 resource string selects the first mass column, and WeldGOST2 selects
            // the second. Any other standard returns -1, the same as a missing row.
            if (gost3.Equals(WeldGOST))
            {
                return row.MassForGost1;
            }
            else if (gost2.Equals(WeldGOST))
            {
                return row.MassForGost2;
            }
            else
            {
                return -1;
            }
        }
        // Возвращает имена сварных швов из таблицы БД (погребено под капотом)
        public static List<string> GetNamesSymbols(string symbolWithoutNumber)
        {
            WeldTable weldTableMassCoefs = GetWeldTable();

            var set = new HashSet<string>();

            foreach (var row in weldTableMassCoefs.Rows)
            {
                // This is a substring match, so a short query can pick up several symbols. The set
                // removes duplicates, and the order of the result is not guaranteed.
                if (row.Symbol.Contains(symbolWithoutNumber))
                    set.Add(row.Symbol);
            }
            return set.ToList();
        }

        // Получить сразу все строки таблицы из БД по необходимым столбцам
        private static List<object[]> GetRowsFromTable(string[] columnNames)
        {
            if (columnNames == null || columnNames.Length == 0)
                return null!;
            using (var data_ = new Connection())
            {
                Element dataEl_ = data_.GetElement(TABLE_DB_ID);
                if (dataEl_ == null)
                    return default;
                DBTable table_ = dataEl_.GetDataTable(0);
                if (table_ == null)
                    return default;

                table_.LoadAll();
                table_.ResetSorting();

                var colName = table_.GetColumnName(2);

                List<int> columnIndexes = new();

                foreach (var columnName in columnNames)
                {
                    // GetColIdxByName gives a negative index for a missing column. Such a cell is
                    // left null instead of failing the whole read.
                    columnIndexes.Add(table_.GetColIdxByName(columnName));
                }

                var result = new List<object[]>();

                // Every row is materialised with cells in the order of columnNames, not the order
                // of the database columns.
                for (int i = 0; i < table_.RowsCount; i++)
                {
                    var row = new object[columnIndexes.Count];
                    result.Add(row);
                    for (int j = 0; j < columnIndexes.Count; j++)
                    {
                        var colIdx = columnIndexes[j];
                        row[j] = colIdx < 0 ? null : table_.GetCell(i, colIdx);
                    }
                }
                return result; ;
            }

        }
    }
}
