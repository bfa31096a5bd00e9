// Stand-in for the Teigha .NET members that 010_SystemVariable reads to list the viewports a
// viewport-valued system variable can take: the model and paper space blocks, a layout's
// viewports and the viewport entity's number.
using System.Linq;

namespace Teigha.DatabaseServices
{
  public static class SymbolUtilityServices
  {
    public static ObjectId GetBlockModelSpaceId(Database db) => ((BlockTable)db.BlockTableId.m_obj)[BlockTableRecord.ModelSpace];

    public static ObjectId GetBlockPaperSpaceId(Database db) => ((BlockTable)db.BlockTableId.m_obj)[BlockTableRecord.PaperSpace];
  }

  public partial class Layout
  {
    /// <summary>The viewport entities of the block this layout is the layout of.</summary>
    public ObjectIdCollection GetViewports()
    {
      var ids = new ObjectIdCollection();
      foreach (ObjectId btrId in (BlockTable)m_db.BlockTableId.m_obj)
        if (btrId.m_obj is BlockTableRecord btr && btr.LayoutId == ObjectId)
          foreach (ObjectId id in btr.m_entities.Where(e => e.m_obj is Viewport))
            ids.Add(id);
      return ids;
    }
  }

  public class Viewport : Entity
  {
    public int Number { get; set; }
  }
}
