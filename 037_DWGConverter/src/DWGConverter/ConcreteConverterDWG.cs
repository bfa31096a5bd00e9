/*
 * Drives one conversion run from the command line. Building the object asks the user which kind of
 * drawing data to convert, and executeConverting then asks for a source and a target code page and
 * hands both to the chosen converter. makeCPDWG maps the picked keyword to one ConverterCP
 * subclass, while getMainMenuKey and getKey build the keyword prompt. Every prompt and message
 * goes through the Editor of the document that was active at construction. The menu prompt
 * therefore runs inside the constructor, and executeConverting must be called on the same instance
 * afterwards to do the work.
 */
using DWGConverterCP.Properties;
using HostMgd.EditorInput;
using HostMgd.ApplicationServices;

namespace DWGConverter
{
    public class ConcreteConverterDWG
    { 
	    #region Fields

        private Editor ed;

        /// <summary>
        /// Converter chosen from the menu; it stays null when the keyword matches none of the
        /// resource strings, and executeConverting treats that as a cancel.
        /// </summary>
        private ConverterCP m_ConverterCP;

	    #endregion // Fields

	    #region Constructors

        public ConcreteConverterDWG()
	    {
		    // ed must be set before makeCPDWG runs, because the menu prompt inside it writes
		    // through ed.
		    ed = Application.DocumentManager.MdiActiveDocument.Editor;          
            m_ConverterCP = makeCPDWG();
	    }

	    #endregion // Constructors

	    #region Methods

        public void executeConverting()
        {            
            // Если не удалось создать конвертер DWG
            if (m_ConverterCP == null)
            {
                ed.WriteMessage("\n" + Resources.STR_CANCEL);
                return;
            }
            // -1 survives only if the prompt ends with a status other than OK or Cancel, since
            // inputCodePage then returns COMPLETED without setting the value.
            int inCodePage = -1;
            StatusReturn status = m_ConverterCP.inputCodePage(Resources.STR_SOURCE_ENCODING, ref inCodePage);
            if (status == StatusReturn.CANCEL)
            {
                return;
            }
            int outCodePage = -1;
            status = m_ConverterCP.inputCodePage(Resources.STR_DISPLAYED_AS, ref outCodePage);
            if (status == StatusReturn.CANCEL)
            {
                return;
            }
            // The first page encodes each string to bytes and the second decodes them, e.g. 1252
            // then 1251 turns Cyrillic that shows as Latin-1 mojibake back into Cyrillic.
            m_ConverterCP.executeConverting(inCodePage, outCodePage);
        }

        // Создает объект конвертации файла DWG
        protected ConverterCP makeCPDWG()
        {
            ConverterCP cpConverter = null;
            // The keyword is compared with each resource string in turn, and with no match
            // cpConverter stays null.
            string menuKey = getMainMenuKey().StringResult;

            if (menuKey == Resources.STR_MTEXT)
            {
                cpConverter = new MTextConverter();
            }
            else if (menuKey == Resources.STR_TEXT)
            {
                cpConverter = new DBTextConverter();
            }
            else if (menuKey == Resources.STR_LAYER)
            {
                cpConverter = new LayerTableConverter();
            }
            else if (menuKey == Resources.STR_DIMSTYLE)
            {
                cpConverter = new DimstyleTableConverter();
            }
            else if (menuKey == Resources.STR_LAYOUT)
            {
                cpConverter = new LayoutDictionaryConverter();
            }
            else if (menuKey == Resources.STR_LINE_TYPE)
            {
                cpConverter = new LinetypeTableConverter();
            }
            else if (menuKey == Resources.STR_SELECT_TEXT)
            {
                cpConverter = new SelectTextConverter();
            }
            else if (menuKey == Resources.STR_BLOCKS)
            {
                cpConverter = new BlockTableConverter();
            }
            else if (menuKey == Resources.STR_TEXT_STYLE)
            {
                cpConverter = new TextStyleConverter();
            }
            return cpConverter;
        }

        // Возвращает выбор в меню
        private PromptResult getMainMenuKey()
        {
            string[] keysArr = new string[]{ 
                        Resources.STR_LAYER,
                        Resources.STR_TEXT_STYLE,
                        Resources.STR_DIMSTYLE, 
                        Resources.STR_BLOCKS,
                        Resources.STR_LAYOUT,
                        Resources.STR_LINE_TYPE,
                        Resources.STR_TEXT,
                        Resources.STR_MTEXT,
                        Resources.STR_SELECT_TEXT        };
            return getKey(Resources.STR_CODE_PAGE, keysArr);
        }

        // Предлагает выбор из списка
        private PromptResult getKey(string msg, string[] keys)
        {
            PromptKeywordOptions options = new PromptKeywordOptions(msg);
            // With AllowNone false a bare Enter is not accepted, so the user must pick a keyword
            // or cancel.
            options.AllowNone = false;
            foreach (string key in keys)
            {
                options.Keywords.Add(key);
            }
            options.AppendKeywordsToMessage = true;

            return ed.GetKeywords(options);
        }

        // Выбор элементов вывода конвертера файла DWG по "слоям" или "Все слои"
        private PromptResult getMenuLayer()
        {
            // Offers two keywords, by name or all, and the picked one comes back in StringResult
            // of the returned result.
            string[] keysArr = new string[] { Resources.STR_BY_NAME, Resources.STR_ALL };
            return getKey(Resources.STR_SELECT_OPTION, keysArr);
        }
	    #endregion // Methods
    }
}
