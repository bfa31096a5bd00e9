/*
 * Runs one conversion from the command line. The constructor takes the active document's editor
 * and at once asks which kind of object to convert, then builds the matching ConverterCP subclass.
 * executeConverting next asks for the source and target code pages and passes both to that
 * converter, which collects the objects and rewrites each one. A cancel at either code page prompt
 * ends the run with no changes. Because the object kind is chosen during construction, the keyword
 * prompt is already answered before executeConverting is called.
 */
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Properties = DWGConverterCP.Properties;

namespace DWGConverter
{
    public class ConcreteConverterDWG
    {
        Editor ed;
        ConverterCP m_ConverterCP;

        public ConcreteConverterDWG()
        {
            ed = Application.DocumentManager.MdiActiveDocument.Editor;
            m_ConverterCP = makeCPDWG();
        }

        public void executeConverting()
        {
            // Null means the keyword result matched no branch in makeCPDWG, so only the cancel
            // message is written.
            if (m_ConverterCP == null)
            {
                ed.WriteMessage("\n" + Properties.Resources.STR_CANCEL);
                return;
            }
            // Starts at -1; inputCodePage replaces it once the user enters a value from 0 to
            // 65535.
            int inCodePage = -1;

            // The first code page is used to turn the stored text back into bytes; the second is
            // the page those bytes are then read with.
            if (m_ConverterCP.inputCodePage(Properties.Resources.STR_SOURCE_ENCODING, ref inCodePage) == StatusReturn.CANCEL)
            {
                return;
            }
            int outCodePage = -1;

            if (m_ConverterCP.inputCodePage(Properties.Resources.STR_DISPLAYED_AS, ref outCodePage) == StatusReturn.CANCEL)
            {
                return;
            }

            m_ConverterCP.executeConverting(inCodePage, outCodePage);
        }

        /// <summary>
        /// Compares the chosen keyword with each localized resource string and returns a new
        /// converter of the matching kind, or null when none matches. The keyword list in
        /// getMainMenuKey and these branches must change together: a keyword added there without a
        /// branch here ends as a cancel.
        /// </summary>
        protected ConverterCP makeCPDWG()
        {
            ConverterCP BaseDWGCP = null;
            string strResult = getMainMenuKey().StringResult;
            if (strResult == Properties.Resources.STR_MTEXT)
            {
                BaseDWGCP = new MTextConverter();
            }
            else if (strResult == Properties.Resources.STR_TEXT)
            {
                BaseDWGCP = new DBTextConverter();
            }
            else if (strResult == Properties.Resources.STR_LAYER)
            {
                BaseDWGCP = new LayerTableConverter();
            }
            else if (strResult == Properties.Resources.STR_DIMSTYLE)
            {
                BaseDWGCP = new DimstyleTableConverter();
            }
            else if (strResult == Properties.Resources.STR_LAYOUT)
            {
                BaseDWGCP = new LayoutDictionaryConverter();
            }
            else if (strResult == Properties.Resources.STR_LINE_TYPE)
            {
                BaseDWGCP = new LinetypeTableConverter();
            }
            else if (strResult == Properties.Resources.STR_SELECT_TEXT)
            {
                BaseDWGCP = new SelectTextConverter();
            }
            else if (strResult == Properties.Resources.STR_BLOCKS)
            {
                BaseDWGCP = new BlockTableConverter();
            }
            else if (strResult == Properties.Resources.STR_TEXT_STYLE)
            {
                BaseDWGCP = new TextStyleConverter();
            }
            return BaseDWGCP;
        }

        /// <summary>
        /// Offers the nine object kinds as keywords. AppendKeywordsToMessage shows them on the
        /// prompt in this order.
        /// </summary>
        private PromptResult getMainMenuKey()
        {
            string[] strAr = {
                Properties.Resources.STR_LAYER,
                Properties.Resources.STR_TEXT_STYLE,
                Properties.Resources.STR_DIMSTYLE,
                Properties.Resources.STR_BLOCKS,
                Properties.Resources.STR_LAYOUT,
                Properties.Resources.STR_LINE_TYPE,
                Properties.Resources.STR_TEXT,
                Properties.Resources.STR_MTEXT,
                Properties.Resources.STR_SELECT_TEXT
            };
            return getKey(Properties.Resources.STR_CODE_PAGE, strAr);
        }

        private PromptResult getKey(string msg, string[] arr)
        {
            PromptKeywordOptions pko = new PromptKeywordOptions(msg);
            // Pressing Enter without choosing a keyword is not accepted as an answer.
            pko.AllowNone = false;
            foreach (string str in arr)
            {
                pko.Keywords.Add(str);
            }
            pko.AppendKeywordsToMessage = true;
            return ed.GetKeywords(pko);
        }

        /// <summary>
        /// Two-option prompt (by name or all), built the same way as the main menu.
        /// </summary>
        private PromptResult getMenuLayer()
        {
            string[] strAr = { Properties.Resources.STR_BY_NAME, Properties.Resources.STR_ALL };
            return getKey(Properties.Resources.STR_SELECT_OPTION, strAr);
        }
    }
}
