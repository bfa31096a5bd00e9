/*
 * Provides the data types exchanged by the notebook UI and the behavior behind its designer-built
 * toolbar. Event-argument classes carry note or table content either as structured lists or as
 * strings, and NotebookDragDataType tags dragged data as a record or a table. NotebookToolBar
 * raises StartSearchFire when Return is pressed in the search box. InitImages fills in the button
 * icons, which the designer code never sets, so it must be called after construction.
 */
using System;
using System.Windows.Forms;

namespace Pelvira.WinForms
{
    public struct NotebookPage
    {
        public int pageID;
        public int pageType;
        public int contentSize;
        string _content;
        public string content { get => _content; set => _content = value; }
        public int isFocused;
        public int selectionsCount;
        public int addInfo;
    }

    public class NoteContentEventArgs : EventArgs
    {
        public System.Collections.Generic.List<Controls.RichEdit.Element> noteContent;
    }


    public class TableContentEventArgs : EventArgs
    {
        public System.Collections.Generic.List<System.Collections.Generic.List<object>> tableContent;
    }

    public class TableStringContentEventArgs : EventArgs
    {
        public string content;
    }

    public class NoteStringContentEventArgs : EventArgs
    {
        public string noteContent;
    }

    public class NotebookDragDataType
    {
        /// <summary>
        /// The constructor is private, so from outside new instances come only from Record and
        /// Table, though Value can still be reassigned through its public setter.
        /// </summary>
        private NotebookDragDataType(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        /// <summary>
        /// Each read of Record or Table builds a new instance, so two reads are never the same
        /// reference and only their Value strings match.
        /// </summary>
        public static NotebookDragDataType Record => new NotebookDragDataType("Record");
        public static NotebookDragDataType Table => new NotebookDragDataType("Table");
    }

    public partial class NotebookToolBar : UserControl
    {
        /// <summary>
        /// This is a public delegate field rather than an event, so any holder can replace or
        /// invoke it; here it is raised only from the Return-key handler, with an empty EventArgs.
        /// </summary>
        public EventHandler StartSearchFire;
        public NotebookToolBar()
        {
            InitializeComponent();

            // Pressing Return in the search box fires the search without any click on
            // SearchButton; other keys are ignored.
            SearchTextBox.KeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Return)
                {
                    // With no handler assigned the key press does nothing, which avoids a null
                    // invocation.
                    if (StartSearchFire != null)
                        StartSearchFire(this, new EventArgs());
                }
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);           
        }

        /// <summary>
        /// Each button's icon is taken from McContext.CommonImageList at the index given by its
        /// CommonImages value cast to int. The list is read when this method runs, so a call made
        /// before the list holds those entries leaves the icons unset or fails.
        /// </summary>
        public void InitImages()
        {
            LoadFromFileButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_OPEN_FILE];
            SaveToFileButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_SAVE_FILE];
            AddSectionButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_ADD_BOOK];
            AddPageButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_ADD_PAGEBOOK];
            InsertTableButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_INSERT_TABLE];
            DeleteElemButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_DELETE_TREE_ELEMENT];
            EditPageButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_EDIT_PAGE];
            PassDataButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_CONVERT];
            SearchButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_INFO_SEARCH];
            AddTableRowButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_ADD_ROW];
            DeleteTableRowButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_DEL_ROW];
            AddTableColumnButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_ADD_COLUMN];
            DeleteTableColumnButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_DEL_COLUMN];
            RenameTableColumnButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_RENAME_COLUMN];
            AddPointButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_NEW_STRING];
            DeletePointButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_DEL_STRING];
            SuperscriptButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_SUPERSCRIPT];
            SubscriptButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_SUBSCRIPT];
            FractionButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_FRACTION];
            MaterialButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_MATERIALS];
            ToleranceButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_TOLERANCE];
            SpecSymbolButton.Image = Pelvira.AplicationServices.McContext.CommonImageList[(int)CommonImages.ICON_SPEC_SYMBOLS];
        }
    }
}
