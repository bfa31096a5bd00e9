// AEC types that hostAecBaseMgd.cs names and the repo defines nowhere.
namespace HostMgd.Aec.DatabaseServices
{
  /// <summary>The override list of an AEC entity.</summary>
  public interface IOverrideOperation
  {
    int GetCount();
    int Add(Override @override);
    Override GetAt(int iIndex);
    void RemoveAt(int iIndex);
    void RemoveAll();
  }

  /// <summary>Whether an entity bounds spaces automatically.</summary>
  public enum AutomaticSpaceBoundary { NotApplicableToThisObject = 0 }

  /// <summary>Project state of an AEC entity.</summary>
  public enum ProjectState { New = 0 }
}

namespace HostMgd.Aec.DatabaseServices
{
  // New objects made by managed code: no native AEC object stands behind them on the console host.
  public partial class Override
  {
    public Override() : base(System.IntPtr.Zero, false) { }
  }

  public partial class ClassificationCollection
  {
    public ClassificationCollection() : base(System.IntPtr.Zero, false) { }
  }
}

namespace HostMgd.Aec.Geometry
{
  public partial class Profile
  {
    public Profile() : base(System.IntPtr.Zero, false) { }
  }
}
