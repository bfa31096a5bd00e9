/*
 * A dialog tab that also reports a local and a global keyword string.
 */
namespace Pelvira.DataServices
{
    public interface IMgdTabExtension : IMgdBaseDialog
    {
        bool GetKeywords(out string stLocal, out string stGlobal);
    }
}
