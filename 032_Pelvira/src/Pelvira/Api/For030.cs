// Members of the reference-database wrappers that 030_McNet3dCmnObjects (WeldDbHandler) calls.
// The native database is not here: the lookups are plain stand-ins (no element is found).
namespace Pelvira.DataServices
{
    public partial class Connection
    {
        public Element GetElement(long id) => null;
    }

    public partial class Element
    {
        public DBTable GetDataTable(int index) => null;
    }

    public partial class DBTable
    {
        public int RowsCount => 0;
        public void LoadAll() { }
        public void ResetSorting() { }
        public string GetColumnName(int index) => null;
        public int GetColIdxByName(string name) => -1;
        public object GetCell(int row, int col) => null;
    }
}
