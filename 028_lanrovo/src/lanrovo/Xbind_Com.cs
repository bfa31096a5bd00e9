/*
 * Holds static state shared by all callers: the current document with its database and editor, two
 * strings, one counter and one list per kind of drawing item; nothing here resets them, so values
 * persist until other code changes them.
 */
using HostMgd.ApplicationServices;
using System.Collections;
using System.Windows.Forms;

namespace lanrovo
{
    [Microsoft.VisualBasic.CompilerServices.StandardModule]
    internal sealed class Xbind_Com
    {
        /// <summary>
        /// Starts null; the database and editor fields below are separate references and do not
        /// follow changes to this one.
        /// </summary>
        public static Document curDoc = default;
        public static Teigha.DatabaseServices.Database curDb = default;
        public static HostMgd.EditorInput.Editor ed = default;
        public static string rootTreeXbind;
        public static string IdentifierDocument;
        /// <summary>
        /// Each counter starts at zero and is kept per item kind; nothing here links it to the
        /// matching list below.
        /// </summary>
        public static int countIntroducedBlocks = default;
        public static int countIntroducedDimStyles = default;
        public static int countIntroducedLayers = default;
        public static int countIntroducedTextStyles = default;
        public static int countIntroducedLineTypes = default;
        public static int countIntroducedMLeaderStyle = default;
        public static int countIntroducedTableStyle = default;
        public static int countIntroducedMLineStyle = default;
        /// <summary>
        /// Each list is created once, when the class is first used, and shared by all callers;
        /// ArrayList holds untyped objects, so readers must cast entries. Layouts have a list but
        /// no counter.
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
}
