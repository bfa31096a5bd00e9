using System.Collections.Generic;

namespace Pelvira.Mc3D
{
  /// <summary>
  /// Represents an abstract class for working with 3D History tree
  /// </summary>
  public abstract class History3dView
  {
    /// <summary>
    /// Only one tree view is registered at a time; while it is null, every static call does nothing
    /// or returns an empty result.
    /// </summary>
    protected static History3dView _history3dView;

    /// <summary>
    /// Activates a 3d history item and shows associated controls in the hisory tree
    /// </summary>
    /// <param name="itemId">Id of the history item to track</param>
    public static void TrackHistoryItem(McObjectId itemId)
    {
      if (_history3dView != null)
        _history3dView.TrackHistoryItemOverride(itemId);
    }

    protected abstract void TrackHistoryItemOverride(McObjectId itemId);

    /// <summary>
    /// Updates the 3D History tree
    /// </summary>
    public static void Update()
    {
      if (_history3dView != null)
        _history3dView.UpdateOverride();
    }

    protected abstract void UpdateOverride();

    /// <summary>
    /// Updates the 3D History tree item assosiated with specified Pelvira object
    /// </summary>
    public static void UpdateTreeItem(McObjectId objectId)
    {
      if (_history3dView != null)
        _history3dView.UpdateTreeItemOverride(objectId);
    }

    protected abstract void UpdateTreeItemOverride(McObjectId objectId);

    public static List<McObjectComplexId> GetSelectedItems()
    {
      List<McObjectComplexId> resList;
      // With no registered view an empty list is returned, never null.
      if (_history3dView != null)
        resList = _history3dView.GetSelectedItemsOverride();
      else
        resList = new List<McObjectComplexId>();
      return resList;
    }

    protected abstract List<McObjectComplexId> GetSelectedItemsOverride();
  }
}
