namespace BelneNor {
  /// <summary>
  /// Empty holder type; it declares no members and keeps no state.
  /// </summary>
  public partial class ActionPoint {
}
  }
