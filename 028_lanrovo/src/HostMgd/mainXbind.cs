/*
 * Registers an Xbind command that opens an XbindUI form as a modal dialog. It also declares static
 * fields for the current document, database and editor, plus per-kind counters and lists for
 * blocks, styles, layers, line types and layouts. These are public static fields, so all callers
 * share one copy; nothing shown here fills or resets them.
 */
using System.Windows.Forms;
using HostMgd.ApplicationServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Teigha.DatabaseServices;
using HostMgd.EditorInput;
using Teigha.Runtime;
using System.Collections;
using HostMgd.Native.Licensing;

namespace HostMgd
{
    [StandardModule()]
    internal sealed class Xbind_Com
    {

        public static Document curDoc;
        public static Database curDb;
        public static Editor ed;
        public static string rootTreeXbind;
        public static string IdentifierDocument;

        public static int countIntroducedBlocks, countIntroducedDimStyles, countIntroducedLayers, countIntroducedTextStyles, countIntroducedLineTypes, countIntroducedMLeaderStyle, countIntroducedTableStyle, countIntroducedMLineStyle;

        /// <summary>
        /// Each list is created once, when the type is first used, and nothing shown clears it, so
        /// entries stay in place from one run to the next.
        /// </summary>
        public static ArrayList arrlstInitialBlocks = new ArrayList();
        public static ArrayList arrlstInitialDimStyles = new ArrayList();
        public static ArrayList arrlstInitialLayers = new ArrayList();
        public static ArrayList arrlstInitialTextStyles = new ArrayList();
        public static ArrayList arrlstInitialLineTypes = new ArrayList();
        public static ArrayList arrlstInitialLayout = new ArrayList();
        public static ArrayList arrlstInitialMLeaderStyle = new ArrayList();
        public static ArrayList arrlstInitialTableStyle = new ArrayList();
        public static ArrayList arrlstInitialMLineStyle = new ArrayList();
    }
    public class XbindCmd
    {

        [CommandMethod("Xbind")]
        [ProtectedMethodAttribute("QUZHcjAxI1U=")]
        public void ShowXbindDialog(){
			XbindUI xbindUI = new XbindUI();
			// The dialog is modal, so this call returns only after the user closes the form.
			HostMgd.ApplicationServices.Application.ShowModalDialog(xbindUI);
        }

    }
}
