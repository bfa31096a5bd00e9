/*
 * Writes text through the Editor of the document that is currently active.
 */
using HostMgd.ApplicationServices;

namespace HostMgdAvalonia.Utils
{
    public static class Logger
    {
        public static void WriteMessage(string str)
        {
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);
        }
    }
}
