using System;
using System.Collections.Generic;
using System.Linq;

namespace McNet3dCmnObjects
{
    /// <summary>
    /// Таблица строк с коэффициентами массы сварных швов для подсчета объема
    /// </summary>
    public class WeldTable
    {
        public List<WeldTableRow> Rows { get; set; }

        public struct WeldTableRow
        {
            public string Symbol { get; set; }
            public double Leg { get; set; }
            public double MassForGost1 { get; set; }
            public double MassForGost2 { get; set; }

            public WeldTableRow(string symbol, double leg, double massForGost1, double massForGost2)
            {
                Symbol = symbol;
                Leg = leg;
                MassForGost1 = massForGost1;
                MassForGost2 = massForGost2;
            }

            public bool IsNull()
            {
                // A default struct has a null symbol and all numbers at zero. A real row with a
                // null symbol and all-zero values would also count as empty.
                return Symbol == null && Leg == 0 && MassForGost1 == 0 && MassForGost2 == 0;
            }
        }


        public WeldTable(List<WeldTableRow> rows) => Rows = rows;

        /// <summary>
        /// Конструктор с данными из БД
        /// </summary>
        /// <param name="rawData"></param>
        public WeldTable(List<object[]> rawData)
        {
            Rows = new();
            foreach (var row in rawData)
            {
                var symbol = row[0] as string;
                var leg = Convert.ToDouble(row[1]);
                var massGost1 = Convert.ToDouble(row[2]);
                var massGost2 = Convert.ToDouble(row[3]);
                Rows.Add(new WeldTableRow(symbol, leg, massGost1, massGost2));
            }

        }


        // Получает список строк с определенным символами
        public List<WeldTableRow> GetRowsBySymbol(string symbol)
        {
            // This is an exact, case-sensitive match, unlike the substring search in
            // WeldDbHandler.GetNamesSymbols.
            return Rows.Where(row => row.Symbol == symbol).ToList();
        }

        // Получает список доступных катетов сварных швов в таблице БД по обозначению
        public List<double> GetWeldLegsBySymbol(string symbol)
        {
            return Rows.Where(r => r.Symbol == symbol).Select(r => r.Leg).ToList();
        }

        // Добавить строку в таблицу
        public void AddRow(WeldTableRow newRow)
        {
            Rows.Add(newRow);
        }
    }
}
