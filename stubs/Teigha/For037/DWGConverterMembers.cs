// Stand-in for the Teigha .NET layout object that 037_DWGConverter (TextDecoder) renames: a layout
// named by its entry in the layout dictionary.
namespace Teigha.DatabaseServices
{
  public partial class Layout : PlotSettings
  {
    string m_layoutName = "";

    /// <summary>The layout's name; renaming also renames its key in the owning dictionary, where the name must be unique.</summary>
    public string LayoutName
    {
      get => m_layoutName;
      set
      {
        AssertWriteEnabled();
        if (OwnerId.m_obj is DBDictionary dict)
        {
          int i = dict.m_entries.FindIndex(e => e.Value == ObjectId);
          if (dict.Contains(value) && dict.GetAt(value) != ObjectId) throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateRecordName, value);
          m_db.TransactionManager.TopTransaction?.Snapshot(dict);
          if (i >= 0) dict.m_entries[i] = new DBDictionaryEntry(value, ObjectId);
        }
        m_layoutName = value;
      }
    }
  }
}
