namespace Pelvira.Bim
{
    /// <summary>
    /// Managed IFC importer that the native side holds through a GCHandle (Module1.ewb/ewd);
    /// no member of it is called from managed code.
    /// </summary>
    public interface INetIfcPureImporter
    {
    }
}
