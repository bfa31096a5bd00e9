/*
 * Header row that shares the given column list and copies each Caption once into CellsValues, so
 * later caption edits do not show. Height starts at 0.
 */
using System;
using System.Collections.Generic;

namespace MyControls.TableTreeView
{
	public class TableTreeViewHeader
	{
		public int Height;
		public List<String> CellsValues;
		public List<TableTreeViewColumn> DataColumns;

		internal TableTreeViewHeader( List<TableTreeViewColumn> dataColumns)
		{
			this.DataColumns = dataColumns;
			this.CellsValues = new List<String>();

			for (int i = 0; i < DataColumns.Count; i++)
			{
				CellsValues.Add(DataColumns[i].Caption);
			}
		}
	}
}
