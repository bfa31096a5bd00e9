/*
 * One table column: header caption, width, the position of its cell in each node's CellsValues,
 * and a data member name used to find it, such as "Unit".
 */
using System;

namespace MyControls.TableTreeView
{
	public class TableTreeViewColumn
	{
		public String Caption;
		public int Width;
		public int Index;
		public String DataMember;

		internal TableTreeViewColumn() { }

		internal TableTreeViewColumn(String caption, String dataMember, int index, int width) : this() {

			this.Caption = caption;
			this.Width = width;
			this.DataMember = dataMember;
			this.Index = index;
		}
	}
}
