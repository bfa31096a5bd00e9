/*
 * Plain record of one system variable's type codes, flags, storage, read-only state, default,
 * range and value list.
 */
namespace SysVarMngr
{
  public class SysVarData
  {
    public string? Name;

    public int TypeId;

    public int SecType;

    public int TypeFlags;

    public int Storage;

    public bool ReadOnly;

    public object? DefValue;

    public int ValueMin;

    public int ValueMax;

    public object[]? Values;
  }
}
