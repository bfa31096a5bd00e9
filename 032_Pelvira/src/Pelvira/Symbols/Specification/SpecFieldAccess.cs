/*
 * Numbers access types for spec fields 0 to 5, from fFullAccess at 0.
 */
namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// spec field access type
    /// </summary>
    public enum SpecFieldAccess
    {
#pragma warning disable CS1591
        fFullAccess = 0,
        fReadOnly = 1,
        fProtected = 2,
        fInternal = 3,
        fProtectedEdit = 4,
        fCallback = 5
#pragma warning restore CS1591
    }
}
