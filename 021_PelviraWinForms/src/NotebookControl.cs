/*
 * Hosts a notebook editor: a tree of sections, pages and tables on the left, and on the right
 * either a rich-text editor or a grid, chosen by page type in the CurrentPage setter. Each tree
 * node's Tag holds a page ID that links it to an entry in Pages, where content is kept as RTF or
 * as a serialized table string. Toolbar handlers add, delete and edit pages, collect search hits
 * into a search-results page and record passed notes into a history page. The whole notebook is
 * written to and read from one binary file. Its tail (history, search results, selection and ID
 * lists) is rewritten on its own each time a note enters history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Text;
using Pelvira.DatabaseServices;
using Pelvira.Dimensions;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Element = Pelvira.WinForms.Controls.RichEdit.Element;
using RTF = Pelvira.Text.RTF;
using Pelvira.Text.RTF;
using static Pelvira.WinForms.Controls.RichEdit;
using Pelvira.WinForms.Controls;
using Pelvira.WinForms.Forms;
using LocalConfigurationID = Pelvira.ConfigurationID;

namespace Pelvira.WinForms
{
  using TreeNode = System.Windows.Forms.TreeNode; // brilelio also holds a global native TreeNode
  /// <summary>
  /// Shared state: Pages holds every page, with the history and search pages found by type through
  /// FindIndex. CurrentPage is the page on screen. The two ID lists map numbered paragraphs of the
  /// search and history pages back to the pages they came from.
  /// </summary>
  public class NotebookControl : UserControl
  {
    /// <summary>
    /// Editor that is not added to Controls here; AddNoteToHistory loads, extends and trims the
    /// history page in it before copying its RTF back into Pages.
    /// </summary>
    private NoteRichEdit _historyRichEdit;
    /// <summary>
    /// Marker written before the history page by _saveHistory and skipped by getHistoryPage, which
    /// reads its length plus one char for the null written after it.
    /// </summary>
    private const string _historyFindResults = "HistoryFindResult";
    /// <summary>
    /// Static, so the data path setup in getNotebookFilePath runs once per process however many
    /// controls are created.
    /// </summary>
    private static bool _bGetDataPathCalled;
    private string _lastSearchText;
    /// <summary>
    /// Source page ID for each search-result paragraph in result order: numbered paragraph n maps
    /// to index n - 1.
    /// </summary>
    private List<int> _pageIDSearchlist;
    /// <summary>
    /// Source page IDs for the history paragraphs, newest first: AddNoteToHistory inserts at index
    /// 0 and drops the last entry whenever it removes the last paragraph.
    /// </summary>
    private List<int> _pageIDHistorylist;
    /// <summary>
    /// Stream offset where the file tail starts; set by saveNotebookToFile and getHistoryPage, and
    /// used by AddNoteToHistory to seek there before rewriting everything after it.
    /// </summary>
    private long _historyPagePosition;
    /// <summary>
    /// Offset of the search-results block, recorded by rewriteHistoryInformation and getSearchPage.
    /// </summary>
    private long _findResultsPosition;
    /// <summary>
    /// Path of the file last opened or saved; AddNoteToHistory falls back to getNotebookFilePath
    /// while this is null.
    /// </summary>
    private string _notebookFilePath;
    /// <summary>
    /// Maximum number of numbered paragraphs kept on the history page; AddNoteToHistory removes
    /// paragraphs from the end beyond this.
    /// </summary>
    private const int _historyNotesCount = 10;
    /// <summary>
    /// Default indents applied to the rich editor whenever a text page is loaded and when an empty
    /// page enters edit mode.
    /// </summary>
    public const int DefaultLineIndent = 3;
    public const int DefaultFirstLineIndent = 18;
    private bool _isModified;
    private NotebookPage _currentPage;
    private NoteRtfConverter _rtfConverter = new NoteRtfConverter();
    /// <summary>
    /// Five chars written at the start of the file. openNotebook parses the chars at index 3 and 4
    /// as digits, here version 3 and history flag 1. These turn on the saved page IDs, the
    /// selection section and the ID-list section of the tail.
    /// </summary>
    private char[] _notebookFormatDefiner = new char[] { 'N', 'B', 'F', '3', '1' };

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    public System.Windows.Forms.SplitContainer SplitContainer;
    public System.Windows.Forms.TreeView NotebookTree;
    public NoteRichEdit richEditArea;
    public NotebookToolBar NoteBookToolBar;
    private NotebookTable tableArea;

    /// <summary>
    /// All pages, including the history and search pages created on load; the save loop skips those
    /// two types.
    /// </summary>
    public List<NotebookPage> Pages { get; set; }

    /// <summary>
    /// Fallback page with content " ", returned for nodes without a page and used as the starting
    /// value for new history and search pages and for pages absent from the file.
    /// </summary>
    private NotebookPage _defaultPage { get; set; }

    /// <summary>
    /// Set by page edits, tree changes and CheckModified; cleared in the constructor and after
    /// saveNotebookToFile has written the pages.
    /// </summary>
    public bool IsModified
    {
      get
      {
        return _isModified;
      }
      set
      {
        _isModified = value;
      }
    }

    /// <summary>
    /// текущая страница; при установке отображается её содержимое
    /// </summary>
    public NotebookPage CurrentPage
    {
      get
      {
        return _currentPage;
      }
      set
      {
        // The incoming pageType is put on the held page before branching, so the checks below go
        // by the new page's type.
        _currentPage.pageType = value.pageType;
        // Table pages hide the rich editor and show the grid. The grid is refilled only when the
        // content parses into column widths whose count matches the first row's cell count;
        // otherwise it keeps what it showed before.
        if (_currentPage.pageType == (int)RTF.EmbedTypes.Table)
        {
          richEditArea.Visible = false;
          tableArea.Visible = true;
          // A content of just "\0" counts as empty: an empty page is saved by writePage as size 1
          // and "\0", and reads back that way.
          if (!value.content.IsNullOrWhiteSpace() && value.content != "\0")
          {
            List<int> columnsWidth = new List<int>();
            List<string> columnsHeaders = new List<string>();
            _rtfConverter.GetColumnInfo(value.content, out columnsWidth, out columnsHeaders);
            List<List<string>> tableContent = _rtfConverter.GetTableContent(value.content, columnsWidth.Count);
            if (columnsWidth != null && tableContent != null && columnsWidth.Count == tableContent[0].Count)
            {
              tableArea.TableContent = tableContent;
              tableArea.ColumnsWidthList = columnsWidth;
              tableArea.ColumnsHeadersList = columnsHeaders;
            }
          }
          _currentPage = value;
          return;
        }

        richEditArea.Visible = true;
        tableArea.Visible = false;
        // The editor is reloaded only when both content and ID differ. Assigning an updated copy
        // of the page already shown (same ID, as EditPage does) therefore leaves the editor text
        // and caret as they are.
        if (value.content != _currentPage.content && value.pageID != _currentPage.pageID)
        {
          richEditArea.Caret.SelectionLength = 0;
          richEditArea.Rtf = "";
          richEditArea.Caret.Position = 1;
          richEditArea.Rtf = _rtfConverter.ConvertToNoteRichText(value.content);
          // Numbering descriptors are filled only when both the loaded text and the stored content
          // are blank.
          if (richEditArea.VisibleTextIsEmpty() && value.content.IsNullOrWhiteSpace())
          {
            richEditArea.FillNumDescriptorID();
          }
          _rtfConverter.MakeRtfPlainBlack(richEditArea.Document.Elements);
          // History pages get their leading unnumbered paragraph given a numbering descriptor by
          // convertNonNumeratedPars.
          if (value.pageType == (int)EmbedTypes.HistoryFindResult)
          {
            convertNonNumeratedPars(richEditArea);
          }
          richEditArea.Document.FirstLineIndentDefault = DefaultFirstLineIndent;
          richEditArea.Document.LineIndentDefault = DefaultLineIndent;
          richEditArea.Refresh();
        }
        // Stored even when nothing was reloaded, so the getter always returns the last page
        // assigned.
        _currentPage = value;
      }
    }

    /// <summary>
    /// Mirrors the toolbar toggle; setting it only changes the button's checked state and does not
    /// run EditPage.
    /// </summary>
    public bool EditPageModeOn
    {
      get
      {
        return NoteBookToolBar.EditPageButton.Checked;
      }
      set
      {
        NoteBookToolBar.EditPageButton.Checked = value;
      }
    }

    public event EventHandler EditPageModeChanged;
    public event EventHandler<NoteStringContentEventArgs> NoteForAddingFire;
    public event EventHandler<TableStringContentEventArgs> TableForAddingFire;
    public event EventHandler ContentToPassFire;

    public TreeNode SelectedTreeNode
    {
      get
      {
        return NotebookTree.SelectedNode;
      }
      set
      {
        NotebookTree.SelectedNode = value;
        // History and search nodes are recognised by an ImageIndex equal to their page type;
        // selecting one disables delete and edit, and any other node enables both again.
        if (value.ImageIndex == (int)EmbedTypes.HistoryFindResult || value.ImageIndex == (int)EmbedTypes.SearchResult)
        {
          NoteBookToolBar.DeleteElemButton.Enabled = false;
          NoteBookToolBar.EditPageButton.Enabled = false;
          return;
        }
        NoteBookToolBar.DeleteElemButton.Enabled = true;
        NoteBookToolBar.EditPageButton.Enabled = true;
      }
    }

    /// <summary>
    /// Write-only switches for the table tool group and the text-editing tool group. Both set
    /// separators 4 and 5, so whichever is assigned last decides those two.
    /// </summary>
    private bool _tableButtonsVisible
    {
      set
      {
        NoteBookToolBar.AddTableRowButton.Visible = value;
        NoteBookToolBar.DeleteTableRowButton.Visible = value;
        NoteBookToolBar.AddTableColumnButton.Visible = value;
        NoteBookToolBar.DeleteTableColumnButton.Visible = value;
        NoteBookToolBar.RenameTableColumnButton.Visible = value;
        NoteBookToolBar.toolStripSeparator4.Visible = value;
        NoteBookToolBar.toolStripSeparator5.Visible = value;
        NoteBookToolBar.toolStripSeparator6.Visible = value;
      }
    }

    private bool _pageEditingButtonsVisible
    {
      set
      {
        NoteBookToolBar.AddPointButton.Visible = value;
        NoteBookToolBar.DeletePointButton.Visible = value;
        NoteBookToolBar.SubscriptButton.Visible = value;
        NoteBookToolBar.SuperscriptButton.Visible = value;
        NoteBookToolBar.FractionButton.Visible = value;
        NoteBookToolBar.MaterialButton.Visible = value;
        NoteBookToolBar.ToleranceButton.Visible = value;
        NoteBookToolBar.SpecSymbolButton.Visible = value;
        NoteBookToolBar.toolStripSeparator4.Visible = value;
        NoteBookToolBar.toolStripSeparator5.Visible = value;
      }
    }

    /// <summary>
    /// Order matters: the file is opened before the image list and current page are set, because
    /// openNotebook builds the tree and Pages that getPageByNode reads. If opening fails, a bare
    /// root node and an empty Pages list are used instead.
    /// </summary>
    public NotebookControl()
    {
      InitializeComponent();
      NoteBookToolBar.InitImages();
      string notebookFilePath = getNotebookFilePath();
      _historyPagePosition = 0;
      _findResultsPosition = 0;
      _pageIDSearchlist =  new List<int>();
      _pageIDHistorylist = new List<int>();
      _defaultPage = new NotebookPage() { content = " " };
      if (!openNotebook(notebookFilePath))
      {
        NotebookTree.Nodes.Clear();
        NotebookTree.Nodes.Add(new TreeNode(Pelvira.WinForms.Properties.NetNotebookResources.Notebook));
        Pages = new List<NotebookPage>();
      }
      NotebookTree.ImageList = getThreeImageList();
      // After a version-3 file, openNotebook has restored the selected node, so its page is shown;
      // otherwise the default page is shown.
      if (SelectedTreeNode != null)
      {
        CurrentPage = getPageByNode(SelectedTreeNode);
      }
      else
      {
        CurrentPage = _defaultPage;
      }

      NotebookTree.NodeMouseClick += new TreeNodeMouseClickEventHandler(chooseNode);
      NotebookTree.BeforeExpand += new TreeViewCancelEventHandler(NotebookTree_BeforeExpand);
      NotebookTree.BeforeCollapse += new TreeViewCancelEventHandler(NotebookTree_BeforeCollapse);

      NoteBookToolBar.LoadFromFileButton.Click += new EventHandler(loadNotebookFromFile);
      NoteBookToolBar.SaveToFileButton.Click += new EventHandler(saveNotebookToFile);
      NoteBookToolBar.AddSectionButton.Click += new EventHandler(addBookToTree);
      NoteBookToolBar.AddPageButton.Click += new EventHandler(addPageToTree);
      NoteBookToolBar.DeleteElemButton.Click += new EventHandler(deleteTreeElement);
      NoteBookToolBar.EditPageButton.Click += new EventHandler(EditPage);
      NoteBookToolBar.SearchButton.Click += new EventHandler(SearchNotes);
      NoteBookToolBar.InsertTableButton.Click += new EventHandler(AddNewTable);

      NoteBookToolBar.AddTableRowButton.Click += new EventHandler(AddTableRowButton_Click);
      NoteBookToolBar.DeleteTableRowButton.Click += new EventHandler(DeleteTableRowButton_Click);
      NoteBookToolBar.AddTableColumnButton.Click += new EventHandler(AddTableColumnButton_Click);
      NoteBookToolBar.DeleteTableColumnButton.Click += new EventHandler(DeleteTableColumnButton_Click);
      NoteBookToolBar.RenameTableColumnButton.Click += new EventHandler(RenameTableColumnButton_Click);

      NoteBookToolBar.AddPointButton.Click += new EventHandler(AddPointButton_Click);
      NoteBookToolBar.DeletePointButton.Click += new EventHandler(DeletePointButton_Click);
      NoteBookToolBar.SuperscriptButton.Click += new EventHandler(SuperscriptButton_Click);
      NoteBookToolBar.SubscriptButton.Click += new EventHandler(SubscriptButton_Click);
      NoteBookToolBar.FractionButton.Click += new EventHandler(OnInsertFraction);
      NoteBookToolBar.MaterialButton.Click += new EventHandler(OnInsertMaterial);
      NoteBookToolBar.ToleranceButton.Click += new EventHandler(OnInsertTolerance);
      NoteBookToolBar.SpecSymbolButton.Click += new EventHandler(SpecSymbolButton_Click);


      NoteBookToolBar.PassDataButton.Click += new EventHandler(addNote);

      EditPageModeChanged += new EventHandler(Notebook_EditPageModeChanged);

      // Material insertion is disabled when the configuration ID carries the Win32DMC bit.
      if (((int)McContext.ConfigurationID & (int)LocalConfigurationID.Win32DMC) != 0)
      {
        NoteBookToolBar.MaterialButton.Enabled = false;
      }


      // A search runs both from the button and from the toolbar's own start event.
      NoteBookToolBar.StartSearchFire += new EventHandler(SearchNotes);

      _historyRichEdit = new NoteRichEdit();

      //двойное щелчек мышкой в таблице
      tableArea.DataTable.MouseDoubleClick += new MouseEventHandler(addNote);

      //двойной щелчок мышкой в заметке
      richEditArea.DoubleClick += new EventHandler(addNote);

      //обработчик drag and drop
      richEditArea.AllowDrop = true;
      // A paragraph drag carries the selected record as RTF, without its leading paragraph
      // delimiter.
      richEditArea.ParagraphDrags += (object sender, EventArgs args) => StartDragNoteOperation();
      richEditArea.DragEnter += new DragEventHandler(NoteDragEnter);

      //установка фокуса при наведении мыши на заметку
      richEditArea.MouseEnter += new EventHandler(richEditArea_MouseEnter);

      richEditArea.Caret.SelectionLengthChanged += (object sender, EventArgs args)=> OnTextSelectionChanged();

      // Once the tree has focus, hovering over the editor no longer takes focus. The MouseEnter
      // handler is removed here; delegates compare equal by target and method, so the new instance
      // matches the one added above.
      NotebookTree.GotFocus += (object sender, EventArgs args) =>
      {
        richEditArea.MouseEnter -= new EventHandler(richEditArea_MouseEnter);
      };

      // обработчик drag and drop для таблицы
      tableArea.AllowDrop = true;
      tableArea.DragEnter += new DragEventHandler(NoteDragEnter);
      tableArea.CellsDrags += (object sender, EventArgs args) => StartDragTableStringOperation();

      _lastSearchText = NoteBookToolBar.SearchTextBox.Text;

       
      // Both tool groups start hidden; EditPage shows the group that fits the page type.
      _tableButtonsVisible = false;
      _pageEditingButtonsVisible = false;

      IsModified = false;
    }

    /// <summary>
    ///  обработчик загрузки элемента управления,
    ///  задаёт начальную ширину дерева
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      // Sets the splitter from the measured width of the tree's visible nodes as loaded.
      NotebookTree.AutoSize = true;

      if (SplitContainer != null)
      {
        SplitContainer.SplitterDistance = GetDefaultNotebookTreeWidth();
      }
    }
    #region function for DMC
    /// <summary>
    /// функция ля определения изначального размера дерева
    /// </summary>
    /// <returns></returns>
    public int GetDefaultNotebookTreeWidth()
    {
      // An empty tree gives width 0.
      if (NotebookTree.Nodes.Count == 0)
      {
        return 0;
      }

      // Widest Right edge of the first root and its expanded descendants, plus scrollbar and
      // splitter widths. For example, a rightmost edge at 150 px, a 17 px scrollbar and a 4 px
      // splitter give 171.
      int nodesRight = 0;
      getMaxTreeContentWidth(NotebookTree.Nodes[0], ref nodesRight);

      int vScrollWidth = SystemInformation.VerticalScrollBarWidth;
      int splitter = 0;
      if (SplitContainer != null)
      {
        splitter = SplitContainer.SplitterWidth;
      }

      nodesRight = nodesRight + vScrollWidth + splitter;
      return nodesRight;
    }

    /// <summary>
    /// Depth-first walk that descends only into expanded nodes, so collapsed children are not
    /// measured; iPrevWidth keeps the maximum seen so far.
    /// </summary>
    private void getMaxTreeContentWidth(TreeNode treeNode, ref int iPrevWidth)
    {
      if (treeNode == null)
      {
        return;
      }
      int r = treeNode.Bounds.Right;
      if (r > iPrevWidth)
        iPrevWidth = r;

      if (!treeNode.IsExpanded)
      {
        return;
      }

      foreach (TreeNode tn in treeNode.Nodes)
      {
        getMaxTreeContentWidth(tn, ref iPrevWidth);
      }
    }

    #endregion

    /// <summary>
    /// Collapsing a section switches its icon from index 1 back to 0; the check for index 1 leaves
    /// page and table icons untouched.
    /// </summary>
    private void NotebookTree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
      if (e.Node!=null)
      {
        if (e.Node.IsExpanded)
        {
          if (e.Node.ImageIndex == 1)
          {
            e.Node.ImageIndex = 0;
            e.Node.SelectedImageIndex = 0;
          }
        }
      }

    }

    /// <summary>
    /// Expanding switches icon 0, or no icon (-1), to 1. The loaders turn a stored 1 into 0, so
    /// nodes start with icon 0 and get 1 again when expanded.
    /// </summary>
    private void NotebookTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      if (e.Node != null)
      {
        if (!e.Node.IsExpanded)
        {
          if (e.Node.ImageIndex == 0 || e.Node.ImageIndex == -1)
          {
            e.Node.ImageIndex = 1;
            e.Node.SelectedImageIndex = 1;
          }
        }
      }
    }

    /// <summary>
    /// обработка событий режима редактирования
    /// </summary>
    private void Notebook_EditPageModeChanged(object sender, EventArgs e)
    {
       // While a page is being edited, the buttons that change the tree or pass data are disabled;
       // they are re-enabled when editing ends. EditPage raises this event after switching mode.
       if (EditPageModeOn == true)
       {
         NoteBookToolBar.AddSectionButton.Enabled = false;
         NoteBookToolBar.AddPageButton.Enabled = false;
         NoteBookToolBar.InsertTableButton.Enabled = false;
         NoteBookToolBar.DeleteElemButton.Enabled = false;
         NoteBookToolBar.PassDataButton.Enabled = false;
       }
       else
       {
         NoteBookToolBar.AddSectionButton.Enabled = true;
         NoteBookToolBar.AddPageButton.Enabled = true;
         NoteBookToolBar.InsertTableButton.Enabled = true;
         NoteBookToolBar.DeleteElemButton.Enabled = true;
         NoteBookToolBar.PassDataButton.Enabled = true;
       }
    }


    #region Inserting Obj

    /// <summary>
    /// обработчик кнопки вставлки спец. символа
    /// </summary>
    private void SpecSymbolButton_Click(object sender, EventArgs e)
    {

      int pos = richEditArea.Caret.Position;
      if (richEditArea.Caret.Position != pos)
      {
        richEditArea.Caret.Position = pos;
      }
      string specSymb = string.Empty;

      // The control is disabled while the native symbol picker, placed at the mouse position, is
      // open, and enabled again after it returns.
      this.Enabled = false;
      specSymb = NativeMethods.McShowSpecSymbolsStr(Cursor.Position.X, Cursor.Position.Y,
          "", false, "", this.Handle);
      this.Enabled = true;

      // Stored as a pair of actions: the first moves the caret to pos + 1 and removes the
      // selection; the second pastes the picked symbol when the picker returned one.
      richEditArea.History.ExecuteAndStore(() =>
      {
        if (richEditArea.Caret.Position != pos + 1)
        {
          richEditArea.Caret.Position = pos + 1;
        }

        richEditArea.Caret.RemoveSelection();

        richEditArea.Refresh();
      }, () =>
      {

        if (specSymb != null)
        {
          richEditArea.Caret.Paste(specSymb);
        }

        richEditArea.Refresh();
      }
      );
    }

    /// <summary>
    /// события при выделении текста
    /// </summary>
    private void OnTextSelectionChanged()
    {
      // Ignored outside edit mode; in edit mode, selecting whole paragraphs disables the inline
      // insert buttons, and any other selection enables them.
      if (EditPageModeOn == false)
      {
        return;
      }
      if (richEditArea.IsAnyParagraphSelected())
      {
        SwitchButtonsStateBySelection(false);
      }
      else
      {
        SwitchButtonsStateBySelection(true);
      }
    }

    /// <summary>
    /// Режим кнопок в зависимости от выделения текста
    /// </summary>
    private void SwitchButtonsStateBySelection(bool enabled)
    {
      NoteBookToolBar.SuperscriptButton.Enabled = enabled;
      NoteBookToolBar.SubscriptButton.Enabled = enabled;
      NoteBookToolBar.SpecSymbolButton.Enabled = enabled;
      NoteBookToolBar.FractionButton.Enabled = enabled;
      NoteBookToolBar.ToleranceButton.Enabled = enabled;
      NoteBookToolBar.MaterialButton.Enabled = enabled;
    }

    /// <summary>
    /// обработчик вставки допуска
    /// </summary>
    private void OnInsertTolerance(object sender, EventArgs e)
    {
      // Three one-space placeholders are replaced by the dimension's text, upper value and lower
      // value, read from dim after the fits dialog returns.
      List<string> tolStrings = new List<string>();

      tolStrings.Add(@" ");
      tolStrings.Add(@" ");
      tolStrings.Add(@" ");
      Pelvira.Dimensions.McDimension dim = new McLinearDimension();
      Pelvira.Dimensions.McDimension.SelectFitsDialog(dim, this.Handle);
      if (dim == null)
      {
        return;
      }

      tolStrings[0] = dim.Text;
      tolStrings[1] = dim.Upper;
      tolStrings[2] = dim.Lower;

      richEditArea.InsertMaterial(tolStrings[0], tolStrings[1], tolStrings[2]);
    }

    /// <summary>
    /// обработчик вставки материала
    /// </summary>
    private void OnInsertMaterial(object sender, EventArgs e)
    {
      McEntity materialEntity = null;
      this.Enabled = false;

      // The native call creates the material entity; a failed HRESULT, a null entity or a null ID
      // ends the insert without changes.
      hresult hRes = NativeMethods.McCreateMaterial(ref materialEntity, this.Handle);
      this.Enabled = true;
      if (hRes != hresult.S_OK || materialEntity == null || materialEntity.ID.IsNull)
      {
        return;
      }


      McEmbed materialEmbd = McEmbedHelper.MakeGeometryRef(materialEntity.ID);
      // isSuppGroup decides the second argument to GetFormattedEmbdValue: false when the caret is
      // in a subscript or superscript run, true otherwise.
      bool isSuppGroup = richEditArea.Caret.IsSubscript || richEditArea.Caret.IsSuperscript;

      string materialFormattedText = RichEdit.GetFormattedEmbdValue(materialEmbd.Value, !isSuppGroup);
      materialEmbd.Value = materialFormattedText;

      richEditArea.InsertReference(materialEmbd);

      richEditArea.Refresh();
    }

    /// <summary>
    /// обработчик вставки дроби
    /// </summary>
    private void OnInsertFraction(object sender, EventArgs e)
    {
      // The dialog is disposed by the using block, and the fraction is inserted only on OK.
      using (FractionForm frm = new FractionForm())
      {

        if (frm.ShowDialog(this) == DialogResult.OK)
        {
          richEditArea.InsertFraction(frm.Numerator, frm.Denominator, frm.IsSplitterDisplayed);
        }
      }
    }

    /// <summary>
    /// обработчик нижнего индекса
    /// </summary>
    private void SubscriptButton_Click(object sender, EventArgs e)
    {
      richEditArea.SetEffect(RichEdit.Effects.Subscript);
    }
    /// <summary>
    /// обработчик верхнего индекса
    /// </summary>
    private void SuperscriptButton_Click(object sender, EventArgs e)
    {
      richEditArea.SetEffect(RichEdit.Effects.Superscript);
    }


    #endregion

    #region WorkWithParagraphs

    /// <summary>
    /// обработчик кнопки удаления пункта
    /// </summary>
    private void DeletePointButton_Click(object sender, EventArgs e)
    {
      richEditArea.RemoveParagraph(NonNumeratedParsMode.Exclude);
    }
    /// <summary>
    /// Обработчик вставки пункта
    /// </summary>
    private void AddPointButton_Click(object sender, EventArgs e)
    {
      // Both lambdas capture pos and selLength. The insert action overwrites selLength with the
      // length it actually inserted, so the remove action deletes exactly that span.
      int pos = richEditArea.Caret.Position;
      int selLength = richEditArea.Caret.SelectionLength;

      //void del, void add
      richEditArea.History.ExecuteAndStore(() =>
      {

        richEditArea.Caret.Position = pos;
        richEditArea.Caret.SelectionStart = pos;
        richEditArea.Caret.SelectionLength = selLength;
        richEditArea.Caret.RemoveSelection();
        richEditArea.Refresh();
      }, () =>
      {

        if (pos != richEditArea.Caret.Position)
        {
          richEditArea.Caret.Position = pos;
        }

        // Inserts a line break, then measures it by selecting from pos to the new caret position.
        // For example, a caret moving from 40 to 41 gives selLength 1. The selection is cleared
        // afterwards.
        richEditArea.Caret.Insert("\n");
        richEditArea.Caret.SelectionStart = pos;
        richEditArea.Caret.SelectionLength = richEditArea.Caret.Position - pos;
        selLength = richEditArea.Caret.SelectionLength;
        richEditArea.Caret.SelectionLength = 0;
        richEditArea.Refresh();
      }


      );

    }

    /// <summary>
    ///  обработчик наведения мыши на заметку:
    ///  устанавливает фокус на текстовое поле
    /// </summary>
    void richEditArea_MouseEnter(object sender, EventArgs e)
    {
      // Focus follows the mouse until the tree first gets focus, which removes this handler.
      richEditArea.Focus();
    }
    #endregion

    #region Table Processing

    /// <summary>
    /// обработчик кнопки "переименовать столбец"
    /// </summary>
    private void RenameTableColumnButton_Click(object sender, EventArgs e)
    {
      // Each table button handler does nothing unless the current page is a table page.
      if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        tableArea.RenameColumn();
    }
    /// <summary>
    /// обработчик кнопки "удалить столбец"
    /// </summary>
    private void DeleteTableColumnButton_Click(object sender, EventArgs e)
    {
      if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        tableArea.DeleteColumn();
    }
    /// <summary>
    /// обработчик кнопки "добавить столбец"
    /// </summary>
    private void AddTableColumnButton_Click(object sender, EventArgs e)
    {
      if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        tableArea.AddColumn();
    }
    /// <summary>
    /// обработчик кнопки "удалить строку"
    /// </summary>
    private void DeleteTableRowButton_Click(object sender, EventArgs e)
    {
      if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        tableArea.DeleteRow();
    }
    /// <summary>
    /// обработчик кнопки "добавить строку"
    /// </summary>
    private void AddTableRowButton_Click(object sender, EventArgs e)
    {
      if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        tableArea.AddRow();
    }

    /// <summary>
    /// обработчик кнопки новой таблицы
    /// </summary>
    private void AddNewTable(object sender, EventArgs e)
    {

      //найдём узел, в который добавим новую таблицу
      TreeNode parentNewTableNode = null;
      // A selected leaf with an icon above 1 (a page or table) is treated as a page, so the new
      // item goes under its parent. A section, or any node with children, becomes the parent
      // itself; with nothing selected the root is used. addPageToTree and addBookToTree choose the
      // parent the same way.
      if (SelectedTreeNode != null)
      {
        if (SelectedTreeNode.Nodes.Count == 0 && SelectedTreeNode.ImageIndex > 1)
        {
          parentNewTableNode = SelectedTreeNode.Parent;
        }
        else
        {
          parentNewTableNode = SelectedTreeNode;
        }
      }
      else
      {
        parentNewTableNode = getRoot();
      }

      //переменные для интерфейса и для свойств страницы таблицы            
      string newTableName = "";
      // The ID is drawn before the dialog; a cancelled dialog leaves it unassigned.
      int newId = generateNewUniquePageId();

      CreateNewTableForm infoForm = new CreateNewTableForm();
      infoForm.Icon = McContext.MainIcon;
      infoForm.ShowDialog(this);

      // A row or column count below 1 ends the handler without adding anything.
      if (infoForm.RowCount < 1 || infoForm.ColumnCount < 1)
      {
        return;
      }

      newTableName = infoForm.TableName;

      tableArea.Invalidate();
      tableArea.CreateNewTable(infoForm.ColumnCount, infoForm.RowCount);

      //готовим контент новой страницы страницы
      string newTableStr = string.Empty;
      // Serializes the new grid the same way EditPage does. If the counts of widths, first-row
      // cells and headers disagree, the page content stays " ".
      List<List<string>> tableContent = tableArea.TableContent;
      if (tableContent != null)
      {
        List<int> ColumnsWidth = tableArea.ColumnsWidthList;
        List<string> ColumnsHeaders = tableArea.ColumnsHeadersList;

        if (ColumnsWidth.Count == tableContent[0].Count && ColumnsWidth.Count == ColumnsHeaders.Count)
        {
          newTableStr = _rtfConverter.CreateTableContentString(tableContent, ColumnsWidth, ColumnsHeaders);
        }
      }

      //формируем страницу для сохранения
      NotebookPage elementPage = new NotebookPage();
      elementPage.content = newTableStr.IsNullOrWhiteSpace() ? " " : newTableStr;
      elementPage.contentSize = elementPage.content.Length;
      elementPage.pageID = newId;
      elementPage.pageType = 3;
      Pages.Add(elementPage);

      // Setting CurrentPage shows the grid, because the setter picks its table branch from
      // pageType.
      this.CurrentPage = elementPage;

      //Добавляем новый узел в дерево. 
      TreeNode newTableTreeNode;
      // Without a name the node gets the default label and in-place label editing is started.
      if (newTableName.IsNullOrWhiteSpace())
      {
        newTableTreeNode = new TreeNode(Pelvira.WinForms.Properties.NetNotebookResources.NewPage);
        NotebookTree.LabelEdit = true;
        if (SelectedTreeNode != null)
        {
          SelectedTreeNode.BeginEdit();
        }
      }
      else
      {
        newTableTreeNode = new TreeNode(newTableName);
      }
      // Tag carries the page ID, which getPageByNode, getNodeByTag and FindNodeByPageID use to map
      // the node back to its page.
      newTableTreeNode.ImageIndex = 3;
      newTableTreeNode.SelectedImageIndex = 3;
      newTableTreeNode.Tag = elementPage.pageID;
      parentNewTableNode.Nodes.Add(newTableTreeNode);
      IsModified = true;
      this.SelectedTreeNode = parentNewTableNode.LastNode;

      //редактируем имя страницы.
      if (newTableName.IsNullOrWhiteSpace())
      {
        SelectedTreeNode.BeginEdit();
      }
    }
    #endregion


    #region save and open notebook

    /// <summary>
    /// Writes the marker, one null char and the history page, then truncates the stream at the
    /// current position. Nothing is written when Pages has no history page. An exception closes the
    /// writer, after which the later writes in rewriteHistoryInformation fall into that method's
    /// own catch.
    /// </summary>
    void _saveHistory(BinaryWriter writer)
    {

      try
      {
        if (writer == null)
          return;
        int historyPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.HistoryFindResult);
        if (historyPageIndex > -1)
        {
          writer.Write(_historyFindResults.ToCharArray());
          writer.Write(new char[1]);
          writePage(writer, Pages[historyPageIndex]);
          // удаляем предыдущие страницы на случай, если пользователь в течение сеанса сохраняет данные в файл
          writer.BaseStream.SetLength(writer.BaseStream.Position);
        }
      }
      catch (Exception)
      {
        if (writer != null)
          writer.Close();
      }
    }

    /// <summary>
    /// Writes the search page with no marker before it, then truncates the stream at the current
    /// position, as _saveHistory does.
    /// </summary>
    void _saveFindResults(BinaryWriter writer)
    {
      try
      {
        if (writer == null)
          return;
        int searchPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.SearchResult);
        if (searchPageIndex > -1)
        {
          writePage(writer, Pages[searchPageIndex]);
          // удаляем предыдущие страницы на случай, если пользователь в течение сеанса сохраняет данные в файл
          writer.BaseStream.SetLength(writer.BaseStream.Position);
        }
      }
      catch (Exception)
      {
        if (writer != null)
          writer.Close();
      }
    }
    /// <summary>
    /// преобразует вычисляемые пункты нумерации в пункты с маркерами нумерации
    /// </summary>
    private void convertNonNumeratedPars(NoteRichEdit richEdit)
    {
      if (richEdit == null || richEdit.Document == null)
      {
        return;
      }
      // Works on the first paragraph only. If it has no numbering, it takes the descriptor ID of
      // the first later paragraph with a nonzero one and keeps its own level. Every paragraph from
      // the first onward is then updated so the change is applied.
      ParagraphDelimiter currPar = richEdit.Document.Elements[0] as ParagraphDelimiter;
      if(currPar == null || currPar.IsNumerated())
      {
        return;
      }
      for(ParagraphDelimiter nextPar = currPar.NextParagraph; nextPar != null; nextPar = nextPar.NextParagraph)
      {
        if(nextPar.Properties.NumerationDescriptorID == 0)
        {
          continue;
        }
        int numbersLevel = currPar.Properties.NumerationLevel;
        currPar.Properties.NumerationDescriptorID = nextPar.Properties.NumerationDescriptorID;
        currPar.Properties.NumerationLevel = numbersLevel;
        break;
      }

      while (currPar != null)
      {
        currPar.Update();
        currPar = currPar.NextParagraph;
      }
    }
    /// <summary>
    /// Adds the selected record of the current page to the history page and saves the file tail
    /// right away. Steps: load history into the hidden editor, find the source page ID, skip
    /// duplicates, paste, trim to _historyNotesCount, store the RTF back in Pages, record the ID,
    /// then rewrite the tail. Nothing happens when the tree has no history node.
    /// </summary>
    private void AddNoteToHistory()
    {
      TreeNode historyTreeNode = getHistoryNode();
      NotebookPage historyPage = new NotebookPage();

      if (historyTreeNode != null) // если существует страница истории
      {
        int historyPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.HistoryFindResult);
        // With no history page yet, one is built from _defaultPage and appended to Pages.
        if (historyPageIndex < 0)
        {
          historyPage = new NotebookPage();
          historyPage = _defaultPage;
          historyPage.pageType = (int)RTF.EmbedTypes.HistoryFindResult;
          Pages.Add(historyPage);
          _historyRichEdit.Rtf = this._rtfConverter.ConvertToNoteRichText(historyPage.content);
          this._rtfConverter.MakeRtfPlainBlack(_historyRichEdit.Document.Elements);
          historyPage.contentSize = _historyRichEdit.Rtf.Length;
        }
        else
        {
          // An existing history page is reloaded only when its content is not blank, with the same
          // reset and paragraph conversion that the CurrentPage setter applies to history pages.
          if (!Pages[historyPageIndex].content.IsNullOrWhiteSpace())
          {
            _historyRichEdit.Caret.SelectionLength = 0;
            _historyRichEdit.Rtf = "";
            _historyRichEdit.Caret.Position = 1;
            _historyRichEdit.Rtf = this._rtfConverter.ConvertToNoteRichText(Pages[historyPageIndex].content);
            if (_historyRichEdit.VisibleTextIsEmpty())
            {
              if (Pages[historyPageIndex].content.IsNullOrWhiteSpace())
              {
                _historyRichEdit.FillNumDescriptorID();
              }
            }
            this._rtfConverter.MakeRtfPlainBlack(_historyRichEdit.Document.Elements);
            convertNonNumeratedPars(_historyRichEdit);
          }
        }
        _historyRichEdit.Refresh();


        ParagraphDelimiter currPar = richEditArea.Caret.CurrentParagraph;
        // Record RTF without its leading paragraph delimiter; see getSelectedRecordRtf.
        string noteContent = getSelectedRecordRtf(PasteParagraphElemsMode.Exclude);

        if (_historyRichEdit.VisibleTextIsEmpty())
        {
          _historyRichEdit.Numeration = NumerationMode.Decimal;
        }


        _historyRichEdit.Caret.Position = _historyRichEdit.Caret.GetEndTextPosition();
        bool noteShouldAdded = true;

        int ownerId = -1;
        

        // ownerId is the source page. On the search page, the caret paragraph's number n gives
        // _pageIDSearchlist[n - 1] (paragraph 3 gives index 2). On an ordinary page it is that
        // page's ID, and on the history page it stays -1.
        if (CurrentPage.pageType == (int)EmbedTypes.SearchResult)
        {
          int parIndex = -1;
          if (_rtfConverter.TryGetParagraphNumber(currPar, out parIndex))
          {
            if (_pageIDSearchlist.Count >= parIndex && parIndex > 0)
            {
              ownerId = _pageIDSearchlist[parIndex - 1];
            }
          }
        }
        else
        {
          if (CurrentPage.pageType != (int)EmbedTypes.HistoryFindResult)
          {
            ownerId = CurrentPage.pageID;
          }
        }


        // Duplicates are checked only when the owner already appears in the history list: the
        // paragraph's text is searched in the history, and if it is found nothing is added.
        if (_pageIDHistorylist.Contains(ownerId))
        {
          string cpElems = richEditArea.GetParagraphText(currPar, PasteParagraphElemsMode.Exclude);
          IEnumerable<string> found = _historyRichEdit.TextSearch(cpElems, NonNumeratedParsMode.Include);
          if (found != null && found.Any())
          {
            noteShouldAdded = false;
          }
        }

        if (noteShouldAdded)
        {

          _historyRichEdit.PasteNoteAsRtfString(noteContent, true);
          // Trims to _historyNotesCount numbered paragraphs by repeatedly removing the last
          // paragraph and dropping the last ID with it. For example, 11 paragraphs lead to one
          // removal and one dropped ID.
          while (_historyRichEdit.GetParagraphsCount(NonNumeratedParsMode.Exclude) > _historyNotesCount)
          {
            _historyRichEdit.Caret.Position = _historyRichEdit.Caret.GetEndTextPosition();
            _historyRichEdit.RemoveParagraph(NonNumeratedParsMode.Include);
            if (_pageIDHistorylist != null && _pageIDHistorylist.Count > 0)
            {
              _pageIDHistorylist.RemoveAt(_pageIDHistorylist.Count - 1);
            }
          }

          // Looked up again because a history page may have been appended above, which makes the
          // earlier index stale.
          historyPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.HistoryFindResult);
          NotebookPage histPage = Pages[historyPageIndex];
          histPage.content = _historyRichEdit.Rtf;
          histPage.contentSize = _historyRichEdit.Rtf.Length;
          Pages[historyPageIndex] = histPage;



          // The source ID is inserted at index 0 only for notes not taken from the history page;
          // on the search page it is found by paragraph number as above.
          if (CurrentPage.pageType != (int)EmbedTypes.HistoryFindResult)
          {
            if (CurrentPage.pageType == (int)EmbedTypes.SearchResult)
            {
              int parIndex = -1;
              if (_rtfConverter.TryGetParagraphNumber(currPar, out parIndex))
              {
                if (parIndex > -1 && parIndex <= _pageIDSearchlist.Count)
                {
                  _pageIDHistorylist.Insert(0, _pageIDSearchlist[parIndex - 1]);
                }
              }
            }
            else
            {
              _pageIDHistorylist.Insert(0, CurrentPage.pageID);
            }
          }


          // Opens the existing file (FileMode.Open requires it to exist), restores the five format
          // chars at offset 0 and seeks to _historyPagePosition, so only the tail after the pages
          // is rewritten. rewriteHistoryInformation closes the writer.
          BinaryWriter writer = new BinaryWriter(new FileStream(_notebookFilePath ?? getNotebookFilePath(), FileMode.Open), Encoding.Default);
          writer.BaseStream.Seek(0, SeekOrigin.Begin);
          writer.Write(_notebookFormatDefiner, 0, 5);
          writer.BaseStream.Seek(_historyPagePosition, SeekOrigin.Begin);


          rewriteHistoryInformation(writer);
        }
      }

    }

    /// <summary>
    /// Depth-first search below rootNode, excluding rootNode itself. Returns the first node whose
    /// Tag equals itemId as a boxed int, or null.
    /// </summary>
    public TreeNode FindNodeByPageID(int itemId, TreeNode rootNode)
    {
      foreach (TreeNode nd in rootNode.Nodes)
      {
        if (nd.Tag.Equals(itemId))
        {
          return nd;
        }

        TreeNode retFindNode = FindNodeByPageID(itemId, nd);
        if (retFindNode != null)
        {
          return retFindNode;
        }
      }
      return null;
    }

    private void GetContainingPageBySearch()
    {
      if (CurrentPage.pageType == (int)EmbedTypes.HistoryFindResult ||
          CurrentPage.pageType == (int)EmbedTypes.SearchResult)
      {
        // выделенный пункт
        ParagraphDelimiter currPar = richEditArea.Caret.CurrentParagraph;
        string cpElems = richEditArea.GetParagraphText(currPar, PasteParagraphElemsMode.Exclude);

        if (cpElems.IsNullOrWhiteSpace())
        {
          return;
        }



        for (int i = 0; i < Pages.Count; i++)
        {
          if (Pages[i].pageType == (int)EmbedTypes.SearchResult ||
              Pages[i].pageType == (int)EmbedTypes.HistoryFindResult || Pages[i].pageType==(int)EmbedTypes.Table)
          {
            continue;
          }


          if (Pages[i].content.Contains(@"rtf"))
          {
            NoteRichEdit anotherPageRichEdit = new NoteRichEdit();
            anotherPageRichEdit.Numeration = NumerationMode.Decimal;
            anotherPageRichEdit.Rtf = this._rtfConverter.ConvertToNoteRichText(Pages[i].content);
            this._rtfConverter.MakeRtfPlainBlack(anotherPageRichEdit.Document.Elements);

            IEnumerable<string> found = anotherPageRichEdit.TextSearch(cpElems, NonNumeratedParsMode.Include);

            if (found != null && found.Any())
            {
              TreeNode rootNode = getRoot();
              TreeNode targMachNode = FindNodeByPageID(Pages[i].pageID, rootNode);
              if (targMachNode != null)
              {
                NotebookTree.Focus();
                NotebookTree.SelectedNode = targMachNode;
                TreeNode parent = targMachNode;
                while (parent.Parent != null)
                {
                  parent.Parent.Expand();
                  parent = parent.Parent;
                }
              }

              return;
            }
          }

        }


      }

    }

    /// <summary>
    /// Selects in the tree the page that a search or history paragraph came from. The caret
    /// paragraph, or the nearest numbered paragraph above it, gives a number n, and entry n - 1 of
    /// the matching ID list names the page. For example, an unnumbered line under item 4 resolves
    /// to index 3. The node is selected and all its ancestors are expanded.
    /// </summary>
    private void MoveToContainingPage()
    {
      List<int> pageIDList = new List<int>();
      // On other page types the list stays empty, so the count check below fails and nothing is
      // selected.
      if (CurrentPage.pageType == (int)EmbedTypes.HistoryFindResult)
      {
        pageIDList = _pageIDHistorylist;
      }
      if (CurrentPage.pageType == (int)EmbedTypes.SearchResult)
      {
        pageIDList = _pageIDSearchlist;
      }
      // выделенный пункт
      ParagraphDelimiter currPar = richEditArea.Caret.CurrentParagraph;
      if (currPar == null)
      {
        return;
      }

      if (!currPar.IsNumerated())
      {
        currPar = currPar.PrevParagraph;
        while (currPar != null)
        {
          if (currPar.IsNumerated())
          {
            break;
          }
          currPar = currPar.PrevParagraph;
        }

        if (currPar == null)
        {
          return;
        }
      }

      int parIndex = -1;
      if (_rtfConverter.TryGetParagraphNumber(currPar, out parIndex))
      {
        if (pageIDList.Count >= parIndex && parIndex > 0)
        {
          int targPageID = pageIDList[parIndex - 1];
          TreeNode rootNode = getRoot();
          TreeNode targMachNode = FindNodeByPageID(targPageID, rootNode);
          if (targMachNode != null)
          {
            NotebookTree.Focus();
            NotebookTree.SelectedNode = targMachNode;
            TreeNode parent = targMachNode;
            while (parent.Parent != null)
            {
              parent.Parent.Expand();
              parent = parent.Parent;
            }
          }

        }
      }



    }



    /// <summary>
    /// обработчик добавления элемента контектного меню
    /// </summary>
    bool InitContMenu(out List<RichEditContextMenuElement> commList)
    {
      // Builds the editor's context-menu entries; this method is handed to the NoteRichEdit
      // constructor. On the search or history page with a non-empty selection, only the go-to-page
      // command is offered and false is returned. On an editable page a separator and two drawing
      // commands are added and true is returned. Otherwise the list stays empty and false is
      // returned.
      commList = new List<RichEditContextMenuElement>();

      //страница для истории
      if (CurrentPage.pageType == (int)EmbedTypes.SearchResult ||
          CurrentPage.pageType == (int)EmbedTypes.HistoryFindResult)
      {
        if (!richEditArea.VisibleTextIsEmpty() && richEditArea.Caret.SelectionLength != 0)
        {
          //команда найти место вставки
          RichEditContextMenuCommand getLastMachedPlace = new RichEditContextMenuCommand(
              Pelvira.WinForms.Properties.NetNotebookResources.ToThePage,
              () => MoveToContainingPage(), null);
          commList.Add(getLastMachedPlace);

          return false;
        }
      }

      ////только для редактирования
      if (!richEditArea.IsReadOnly)
      {

        //ставим разделитель
        RichEditContextMenuSeparator conSep = new RichEditContextMenuSeparator();
        commList.Add(conSep);

        //меню команд
        //команда получить свойства из чертежа
        RichEditContextMenuCommand getProp = new RichEditContextMenuCommand(
            Pelvira.WinForms.Properties.NetNotebookResources.GetFromDraw,
            () =>
            {
              // The form is hidden while geometry is picked from the drawing, then shown again.
              Helpers.HideForm(this);
              richEditArea.EmbedGeometryFromDraw();
              Helpers.ShowForm(this);
            }, null);
        commList.Add(getProp);

        //создать гиперссылку на объект из чертежа
        getProp = new RichEditContextMenuCommand(
            Pelvira.WinForms.Properties.NetNotebookResources.CreateHyperlink,
            () => richEditArea.EmbedHyperlink(), null);
        commList.Add(getProp);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Looks only at the root's direct children and identifies the history node by an ImageIndex
    /// equal to the history page type; getSearchNode does the same with the search type.
    /// </summary>
    TreeNode getHistoryNode()
    {
      TreeNode root = getRoot();
      if (root != null) // если есть корень
      {
        if (root.Nodes != null)
        {
          TreeNodeCollection rootNodes = root.Nodes;
          for (int i = 0; i < rootNodes.Count; i++)
          {
            if (rootNodes[i].ImageIndex == (int)EmbedTypes.HistoryFindResult)
            {
              return rootNodes[i];
            }
          }

        }
      }
      return  null;
    }

    TreeNode getSearchNode()
    {
      TreeNode root = getRoot();
      if (root != null) // если есть корень
      {
        if (root.Nodes != null)
        {
          TreeNodeCollection rootNodes = root.Nodes;
          for (int i = 0; i < rootNodes.Count; i++)
          {
            if (rootNodes[i].ImageIndex == (int)EmbedTypes.SearchResult)
            {
              return rootNodes[i];
            }
          }

        }
      }
      return null;
    }

    /// <summary>
    /// рекурсивная функция по поиску тега у всех элементов дерева
    /// </summary>
    TreeNode getNodeByTag(TreeNode root, int tag)
    {
      // Depth-first search that checks root itself first, passes over nodes whose Tag is not an
      // int, and returns the first match in pre-order or null.
      TreeNode retNode = null;
      if (root != null)
      {
        if (root.Tag is int && (int)(root.Tag) == tag)
        {
          return root;
        }
      }

      if (root != null && root.Nodes != null && root.Nodes.Count > 0)
      {
        TreeNodeCollection nodesCol = root.Nodes;

        for (int i = 0; i < nodesCol.Count && retNode == null; i++)
        {
          retNode = getNodeByTag(nodesCol[i], tag);
          if (retNode != null)
          {
            return retNode;
          }
        }
      }

      return retNode;
    }

    List<int> getExpanedNodesList(TreeNode root)
    {
      // Pre-order list of the int Tags of expanded nodes. It recurses into collapsed nodes too, so
      // an expanded child under a collapsed parent is still listed.
      List<int> iRet = new List<int>();
      if (root != null && root.IsExpanded==true)
      {
        if(root.Tag is int)
        {
          iRet.Add((int)root.Tag);
        }        
      }

      if (root != null)
      {
        if (root.Nodes != null)
        {
          foreach (TreeNode childNode in root.Nodes)
          {
            List<int> itt = getExpanedNodesList(childNode);
            if (itt.Count > 0)
            {
              iRet.AddRange(itt);
            }
          }
        }
      }
      return iRet;
    }

    /// <summary>
    /// Random ID in 1..0xFFFFFF (Next(n) gives 0..n-1, plus 1), drawn again while any page already
    /// uses it. It is never 0, which the file tail uses for "no selected node". Section IDs have no
    /// page, so they are not checked here.
    /// </summary>
    int generateNewUniquePageId()
    {
      System.Random rnd = new System.Random();
      int newId = 1 + rnd.Next(0x00FFFFFF);
      while (Pages.FindIndex(el => el.pageID == newId) >= 0)
      {
        newId = 1 + rnd.Next(0x00FFFFFF);
      }

      return newId;
    }
    /// <summary>
    /// обработчик кнопки поиска заметок
    /// </summary>
    private void SearchNotes(Object sender, EventArgs e)
    {

      // The button is disabled while the search runs and enabled again at the end; blank search
      // text or a missing search node leaves the pages unchanged.
      NoteBookToolBar.SearchButton.Enabled = false;

      if (!NoteBookToolBar.SearchTextBox.Text.IsNullOrWhiteSpace())
      {
        // The ID list is rebuilt from scratch, with one entry per result paragraph.
        _pageIDSearchlist.Clear();
        if (getSearchNode() != null)
        {
          int searchPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.SearchResult);
          // Creates the search page from _defaultPage when none exists, then shows the search page
          // through CurrentPage.
          if (searchPageIndex < 0)
          {
            NotebookPage searchNewPage = new NotebookPage();
            searchNewPage = _defaultPage;
            searchNewPage.pageType = (int)RTF.EmbedTypes.SearchResult;
            Pages.Add(searchNewPage);
            this.CurrentPage = Pages[Pages.Count - 1];
          }
          else
          {
            this.CurrentPage = Pages[searchPageIndex];
          }

          // Old results are cleared from the editor before the new ones are pasted.
          if (!richEditArea.VisibleTextIsEmpty())
          {
            richEditArea.Caret.SelectionLength = 0;
            richEditArea.Rtf = "";
            richEditArea.Caret.Position = 1;
            richEditArea.FillNumDescriptorID();
            richEditArea.Refresh();
          }

          richEditArea.Numeration = NumerationMode.Decimal;

          string searchText = NoteBookToolBar.SearchTextBox.Text;

          // Scans ordinary pages only. The "rtf" substring test skips pages whose content is not
          // RTF, such as the " " of a new page.
          for (int i = 0; i < Pages.Count; i++)
          {
            if (Pages[i].pageType == (int)EmbedTypes.SearchResult ||
                Pages[i].pageType == (int)EmbedTypes.HistoryFindResult || Pages[i].pageType==(int)EmbedTypes.Table)
            {
              continue;
            }

            if (Pages[i].content.Contains(@"rtf"))
            {
              NoteRichEdit anotherPageRichEdit = new NoteRichEdit();
              anotherPageRichEdit.Numeration = NumerationMode.Decimal;
              anotherPageRichEdit.Rtf = this._rtfConverter.ConvertToNoteRichText(Pages[i].content);
              this._rtfConverter.MakeRtfPlainBlack(anotherPageRichEdit.Document.Elements);
              IEnumerable<string> found = anotherPageRichEdit.TextSearch(searchText, NonNumeratedParsMode.Include);

              // Each match adds its page ID and pastes the matching RTF, so result paragraph n
              // maps to _pageIDSearchlist[n - 1]. For example, two hits on page 12 followed by one
              // on page 40 give [12, 12, 40].
              foreach (string foundRtf in found)
              {
                _pageIDSearchlist.Add(Pages[i].pageID);
                richEditArea.PasteNoteAsRtfString(foundRtf, false);
                richEditArea.Refresh();
              }

            }
          }

          // The editor's RTF becomes the stored content of the search page.
          searchPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.SearchResult);
          NotebookPage searchPage = Pages[searchPageIndex];
          searchPage.content = richEditArea.Rtf;
          searchPage.contentSize = richEditArea.Rtf.Length;
          Pages[searchPageIndex] = searchPage;
        }
      }

      NoteBookToolBar.SearchButton.Enabled = true;
    }

    /// <summary>
    /// обработчик кнопки преключения режима редактированя
    /// </summary>
    public void EditPage(Object sender, EventArgs e)
    {
      // Entering edit mode makes text pages writable and table pages editable, each with its tool
      // group shown. The tree is disabled so the page cannot change during editing.
      if (NoteBookToolBar.EditPageButton.Checked == true)
      {
        if (CurrentPage.pageType == (int)RTF.EmbedTypes.FreeContent)
        {

          richEditArea.IsReadOnly = false;

          // " \0" is how a new page's " " reads back after saving, because writePage appends a
          // null char.
          if (CurrentPage.content.IsNullOrWhiteSpace() || CurrentPage.content == " \0")
          {
            // On an empty page the first paragraph gets the arabic-point descriptor when the
            // editor has one; otherwise decimal numbering is set.
            if (this.richEditArea.Document.Elements[0] is ParagraphDelimiter && richEditArea.ArabicPointNumDescriptorID != 0)
            {

              (richEditArea.Document.Elements[0] as ParagraphDelimiter).Properties.NumerationDescriptorID = richEditArea.ArabicPointNumDescriptorID;
            }
            else
            {
              richEditArea.Numeration = NumerationMode.Decimal;
            }

            //отступы первой строки и строк по умолчанию
            richEditArea.Document.FirstLineIndentDefault = DefaultFirstLineIndent;
            richEditArea.Document.LineIndentDefault = DefaultLineIndent;

            richEditArea.Refresh();
          }

          _pageEditingButtonsVisible = true;
        }

        if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        {
          tableArea.ReadOnly = false;
          _tableButtonsVisible = true;

        }
        NotebookTree.Enabled = false;
      }

      else
      {
        // Leaving edit mode compares the page with its stored content, writes it back, and then
        // raises EditPageModeChanged below.
        NotebookTree.Enabled = true;

        if (CurrentPage.pageType == (int)RTF.EmbedTypes.FreeContent)
        {

          // Any difference between the editor RTF and the stored content marks the notebook
          // modified.
          if (richEditArea.Rtf!=CurrentPage.content)
          {
            IsModified = true;
          }

          richEditArea.IsReadOnly = true;
          // Non-empty text is stored into the page and into Pages at the index with the same ID.
          // An empty editor leaves the stored content as it was and turns numbering off.
          if (richEditArea.VisibleTextIsEmpty() == false)
          {
            int currentNotePageIndex = Pages.FindIndex(el => el.pageID == CurrentPage.pageID);
            if (currentNotePageIndex >= 0)
            {


              NotebookPage prevPage = CurrentPage;
              prevPage.content = richEditArea.Rtf;
              prevPage.contentSize = richEditArea.Rtf.Length;
              // Assigning CurrentPage with the same ID does not reload the editor; see the setter.
              CurrentPage = prevPage;
              Pages[currentNotePageIndex] = prevPage;
            }
          }
          else
          {
            richEditArea.Numeration = NumerationMode.None;
          }

          _pageEditingButtonsVisible = false;
        }
        if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        {
          //дадим возможность сохраниться тым ячейкам, в которых работаем
          tableArea.Validate();
          tableArea.DataTable.EndEdit();
          tableArea.DataTable.Update();

          //сохраним табличную информацию
          List<List<string>> tableContent = tableArea.TableContent;

          tableArea.ReadOnly = true;
          _tableButtonsVisible = false;

          if (tableContent != null)
          {
            List<int> ColumnsWidth = tableArea.ColumnsWidthList;
            List<string> ColumnsHeaders = tableArea.ColumnsHeadersList;

            // Serialization runs only when the counts of widths, headers and first-row cells
            // agree, for example 3 widths, 3 headers and 3 cells per row.
            if (ColumnsWidth.Count == tableContent[0].Count && ColumnsWidth.Count == ColumnsHeaders.Count)
            {
              string newTableStr = _rtfConverter.CreateTableContentString(tableContent, ColumnsWidth, ColumnsHeaders);
              if (newTableStr != null)
              {
                if (newTableStr != CurrentPage.content)
                {
                  IsModified = true;
                }

                int currentTablePageIndex = Pages.FindIndex(el => el.pageID == CurrentPage.pageID);
                if (currentTablePageIndex >= 0)
                {
                  NotebookPage prevPage = CurrentPage;
                  prevPage.content = newTableStr;
                  prevPage.contentSize = newTableStr.Length;

                  CurrentPage = prevPage;
                  Pages[currentTablePageIndex] = prevPage;
                }
              }
            }
          }

        }


      }

      if (EditPageModeChanged != null)
      {
        EditPageModeChanged(this, new EventArgs());
      }
    }


    /// <summary>
    /// инициализация перетаскивания
    /// </summary>
    private void StartDragTableStringOperation()
    {
      // Selected cells travel as text under the table drag format; StartDragNoteOperation uses the
      // record format.
      string regString = tableArea.GetSelectedCellsText();
      DataObject dobj = new DataObject(NotebookDragDataType.Table.Value, regString);
      tableArea.DoDragDrop(dobj, DragDropEffects.Copy | DragDropEffects.Move);
    }

    /// <summary>
    /// описание операции перетаскивания
    /// </summary>
    private void StartDragNoteOperation()
    {

      if (richEditArea.Caret.CurrentParagraph != null)
      {
        string regString = getSelectedRecordRtf(PasteParagraphElemsMode.Exclude);
        DataObject dobj = new DataObject(NotebookDragDataType.Record.Value, regString);
        richEditArea.DoDragDrop(dobj, DragDropEffects.Copy | DragDropEffects.Move);
      }
    }

    /// <summary>
    /// обработчик перетаскивания
    /// </summary>
    private void NoteDragEnter(object sender, DragEventArgs e)
    {
      // Setting Effect to None rejects the drop. The drag entering still adds a record to history
      // unless the page is a table or the history page, and AddNoteToHistory reads the current
      // editor selection, not the drag data.
      e.Effect = DragDropEffects.None;

      //для таблиц и страницы истории не добавляем
      if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table ||
          CurrentPage.pageType == (int)RTF.EmbedTypes.HistoryFindResult)
      {
        return;
      }

      AddNoteToHistory();
    }

    /// <summary>
    /// выделение выделенной заметки из текстового поля
    /// </summary>
    string getSelectedRecordRtf(PasteParagraphElemsMode parElemsMode)
    {
      string retRtf = string.Empty;

      // Returns empty without a selection. In Exclude mode the start moves past the first selected
      // paragraph's delimiter element: a selection of 10..30 with a delimiter length of 4 gives
      // 14..30, and a start beyond the end gives empty.
      if (richEditArea.Caret.SelectionLength != 0)
      {
        int sTextPos;
        int eTextPos;

        richEditArea.Caret.GetSelectionPositions(out sTextPos, out eTextPos);

        if (parElemsMode == PasteParagraphElemsMode.Exclude)
        {
          IEnumerable<ParagraphDelimiter> parList = richEditArea.Caret.GetSelectedParagraphs();
          if (parList == null)
          {
            return retRtf;
          }

          ParagraphDelimiter parElem = parList.First();
          if (parElem == null)
          {
            return retRtf;
          }
          int lenght = parElem.Length;
          sTextPos = sTextPos + lenght;

          if (sTextPos > eTextPos)
          {
            return retRtf;
          }
        }

        retRtf = richEditArea.Document.GetRtf(sTextPos, eTextPos);

      }

      return retRtf;
    }

    /// <summary>
    /// The first paragraph uses the requested mode and every later one uses Include.
    /// </summary>
    List<Element> _getSelectedRecordElems(PasteParagraphElemsMode includeNumbers)
    {
      List<Element> elementsList = new List<Element>();
      PasteParagraphElemsMode nextIncludeNumbers = includeNumbers;
      foreach (ParagraphDelimiter par in richEditArea.Caret.GetSelectedParagraphs())
      {
        List<Element> parElements = richEditArea.GetParagraphElements(par, nextIncludeNumbers);
        nextIncludeNumbers = PasteParagraphElemsMode.Include;
        elementsList.AddRange(parElements);
      }

      return elementsList;
    }

    /// <summary>
    /// For text-type pages, Text returns the selected paragraphs' elements converted by
    /// MakeNTBRecordContentForOld, and any other type returns the current paragraph's text. Table
    /// pages return the selected cells' text; other page types return an empty string.
    /// </summary>
    public string GetRecordToPass(NotebookReturnType type)
    {
      string outContent = string.Empty;

      if (CurrentPage.pageType == (int)RTF.EmbedTypes.FreeContent ||
          CurrentPage.pageType == (int)EmbedTypes.SearchResult ||
          CurrentPage.pageType == (int)EmbedTypes.HistoryFindResult)
      {
        if (richEditArea.Caret.CurrentParagraph != null && richEditArea.Caret.SelectionLength != 0)
        {
          if (type == NotebookReturnType.Text)
          {
            List<Element> elements = _getSelectedRecordElems(PasteParagraphElemsMode.Exclude);
            if (_rtfConverter == null)
            {
              _rtfConverter = new NoteRtfConverter();
            }
            outContent = _rtfConverter.MakeNTBRecordContentForOld(elements);
          }
          else
          {
            outContent = richEditArea.GetParagraphText(richEditArea.Caret.CurrentParagraph, PasteParagraphElemsMode.Exclude);
          }
        }

      }

      if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
      {
        outContent = tableArea.GetSelectedCellsText();
      }

      return outContent;
    }

    /// <summary>
    /// обработчик добавления текста заметки в объект передачи данных
    /// </summary>
    private void addNote(Object sender, EventArgs e)
    {
      // Ignored in edit mode. ContentToPassFire is raised first, then the note or table event with
      // its content. Text notes then go to history unless they were taken from the history page
      // itself. Bound to the pass button and to double-clicks in both areas.
      if (EditPageModeOn == false)
      {
        if (CurrentPage.pageType == (int)RTF.EmbedTypes.FreeContent ||
            CurrentPage.pageType == (int)EmbedTypes.SearchResult ||
            CurrentPage.pageType == (int)EmbedTypes.HistoryFindResult)
        {
          if (richEditArea.Caret.CurrentParagraph != null)
          {
            if (ContentToPassFire != null)
            {
              ContentToPassFire(this, null);
            }

            if (NoteForAddingFire != null)
            {
              NoteStringContentEventArgs noteArgs = new NoteStringContentEventArgs();


              noteArgs.noteContent = getSelectedRecordRtf(PasteParagraphElemsMode.Exclude);

              NoteForAddingFire(this, noteArgs);
            }
            if (CurrentPage.pageType != (int)EmbedTypes.HistoryFindResult)
            {
              AddNoteToHistory();
            }
          }
        }

        if (CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
        {
          if (ContentToPassFire != null)
          {
            ContentToPassFire(this, null);
          }

          if (TableForAddingFire != null)
          {
            TableStringContentEventArgs tableArgs = new TableStringContentEventArgs();
            tableArgs.content = tableArea.GetSelectedCellsText();

            TableForAddingFire(this, tableArgs);
          }
        }
      }
    }

    /// <summary>
    /// обработчик кнопки удаления узла
    /// </summary>
    private void deleteTreeElement(Object sender, EventArgs e)
    {
      // Removes the selected node and its children from the tree, then removes from Pages the page
      // whose ID matches that node's Tag; IsModified is set when such a page is found.
      TreeNode delNode = null;
      if (SelectedTreeNode != null)
      {
        delNode = SelectedTreeNode;
        Object tag = delNode.Tag;
        if (SelectedTreeNode.Nodes.Count != 0)
        {
          delNode.Nodes.Clear();
        }
        delNode.Remove();
        if (tag is int)
        {
          int pageRef = (int)tag;
          int NotePageIndex = Pages.FindIndex(item => item.pageID == pageRef);
          if (NotePageIndex >= 0)
          {
            Pages.RemoveAt(NotePageIndex);
            IsModified = true;
          }
        }
      }
    }
    /// <summary>
    /// обработчик кнопки "добавить страницу"
    /// </summary>
    private void addPageToTree(Object sender, EventArgs e)
    {

      //найдём узел, в который добавим страницу
      TreeNode parentNewPageNode = null;
      // Parent chosen as in AddNewTable.
      if (SelectedTreeNode != null)
      {
        if (SelectedTreeNode.Nodes.Count == 0 && SelectedTreeNode.ImageIndex > 1)
        {
          parentNewPageNode = SelectedTreeNode.Parent;
        }
        else
        {
          parentNewPageNode = SelectedTreeNode;
        }
      }
      else
      {
        parentNewPageNode = getRoot();
      }


      //переменные для свойств страницы
      int newId = generateNewUniquePageId(); ;

      // New text pages start with content " " and icon 2, and the label goes into edit mode right
      // after the node is added.
      NotebookPage elementPage = new NotebookPage();
      elementPage.content = " ";
      elementPage.contentSize = elementPage.content.Length;
      elementPage.pageID = newId;
      elementPage.pageType = (int)RTF.EmbedTypes.FreeContent;
      Pages.Add(elementPage);

      this.CurrentPage = elementPage;


      //Добавляем новый узел в дерево. 
      TreeNode NewPageTreeNode = new TreeNode(Pelvira.WinForms.Properties.NetNotebookResources.NewPage);
      NewPageTreeNode.ImageIndex = 2;
      NewPageTreeNode.SelectedImageIndex = 2;
      NewPageTreeNode.Tag = elementPage.pageID;
      parentNewPageNode.Nodes.Add(NewPageTreeNode);
      IsModified = true;
      this.SelectedTreeNode = parentNewPageNode.LastNode;
      NotebookTree.LabelEdit = true;
      SelectedTreeNode.BeginEdit();

    }


    /// <summary>
    /// обработчик кнопки создать раздел
    /// </summary>
    void addBookToTree(Object sender, EventArgs e)
    {
      TreeNode parentNewBookNode = null;
      if (SelectedTreeNode != null)
      {
        if (SelectedTreeNode.Nodes.Count == 0 && SelectedTreeNode.ImageIndex > 1)
        {
          parentNewBookNode = SelectedTreeNode.Parent;
        }
        else
        {
          parentNewBookNode = SelectedTreeNode;
        }
      }
      else
      {
        parentNewBookNode = getRoot();
      }

      // Sections get an ID in their Tag and icon 0 but no entry in Pages, so getPageByNode returns
      // the default page for them.
      int newId = generateNewUniquePageId(); ;
      TreeNode NewBookTreeNode = new TreeNode(Pelvira.WinForms.Properties.NetNotebookResources.NewBook);
      NewBookTreeNode.ImageIndex = 0;
      NewBookTreeNode.SelectedImageIndex = 0;
      NewBookTreeNode.Tag = newId;
      parentNewBookNode.Nodes.Add(NewBookTreeNode);
      IsModified = true;
      this.SelectedTreeNode = parentNewBookNode.LastNode;
      NotebookTree.LabelEdit = true;
      SelectedTreeNode.BeginEdit();

    }

    /// <summary>
    /// заполнение узла дерева и чтение его позиций
    /// </summary>
    bool fillNode(BinaryReader reader, TreeNode parent)
    {
      NotebookNode nodeInfo;
      nodeInfo = new NotebookNode();

      // Reads one node record: name length, name chars, page ID, state, image, selected image and
      // extra-info flag. A length below 1 is the -1 that writeNode puts after each child list, so
      // returning false ends the caller's loop with that terminator consumed.
      nodeInfo.nodeNameSize = reader.ReadInt32();
      if (nodeInfo.nodeNameSize < 1)
      {
        return false;
      }
      else
      {
        parent.Nodes.Add(new TreeNode());
      }
      nodeInfo.nodeName = new string(reader.ReadChars(nodeInfo.nodeNameSize));
      parent.Nodes[parent.Nodes.Count - 1].Text = nodeInfo.nodeName;

      nodeInfo.nodePageRef = reader.ReadInt32();
      parent.Nodes[parent.Nodes.Count - 1].Tag = nodeInfo.nodePageRef;

      nodeInfo.nodeState = reader.ReadInt32();
      nodeInfo.nodeImage = reader.ReadInt32();
      nodeInfo.nodeSelectedImage = reader.ReadInt32();

      // A stored icon 1 becomes 0 because nodes load collapsed; the expand handler sets 1 again.
      if (nodeInfo.nodeImage == 1)
      {
        nodeInfo.nodeImage = 0;
      }
      parent.Nodes[parent.Nodes.Count - 1].ImageIndex = nodeInfo.nodeImage;
      parent.Nodes[parent.Nodes.Count - 1].SelectedImageIndex = nodeInfo.nodeSelectedImage;
      nodeInfo.nodeAdditionalInfo = reader.ReadInt32();
      // A positive extra-info value means 4 more bytes follow, and they are skipped.
      if (nodeInfo.nodeAdditionalInfo > 0)
      {
        reader.BaseStream.Seek(4, SeekOrigin.Current);
      }

      while (fillNode(reader, parent.Nodes[parent.Nodes.Count - 1]));
      return true;
    }

    /// <summary>
    /// запись страницы в файл
    /// </summary>
    bool writePage(BinaryWriter writer, NotebookPage page)
    {
      // Pages of the Empty type write nothing and return false.
      if (page.pageType == (int)RTF.EmbedTypes.Empty)
      {
        return false;
      }

      // Record layout: page ID, type, content size, chars, isFocused, selectionsCount, addInfo.
      // getPages reads the ID and readPage reads from the type on.
      writer.Write(page.pageID);
      writer.Write(page.pageType);
      // если строка не завершается нулевым символом, дописываем его в конец.

      if (!page.content.EndsWith('\0'.ToString()))
      {
        // A null char is appended when missing and the size grows by one: content " " with
        // contentSize 1 is written as size 2 and " \0". The size comes from contentSize, so it
        // must equal content.Length for the reader to stay aligned.
        writer.Write(page.contentSize + 1);
        writer.Write(page.content.ToCharArray());
        writer.Write(new char[1]);
      }
      else
      {
        writer.Write(page.contentSize);
        writer.Write(page.content.ToCharArray());
      }

      writer.Write(page.isFocused);
      writer.Write(page.selectionsCount);
      writer.Write(page.addInfo);
      return true;
    }
    /// <summary>
    /// запись узла дерева в файл
    /// </summary>
    bool writeNode(BinaryWriter writer, TreeNode parent)
    {
      // History and search nodes are skipped but return true, so the caller moves on to their
      // siblings.
      if (parent.ImageIndex == (int)EmbedTypes.SearchResult ||
          parent.ImageIndex == (int)EmbedTypes.HistoryFindResult)
      {
        return true;
      }

      if (parent != null)
      {

        // The name is written null-terminated, and its written length includes the terminator.
        if (parent.Text.EndsWith('\0'.ToString()))
        {
          writer.Write(parent.Text.Length);
          writer.Write(parent.Text.ToCharArray());
        }
        else
        {
          writer.Write(parent.Text.Length + 1);
          writer.Write(parent.Text.ToCharArray());
          writer.Write(new char[1]);
        }

        // A null Tag is written as -1; a Tag that does not parse becomes 0, since TryParse sets
        // its out value to 0 on failure.
        int tag = -1;
        if (parent.Tag != null)
        {
          int.TryParse(parent.Tag.ToString(), out tag);
        }
        writer.Write(tag);
        // The expanded flag, both icons and a zero extra-info field follow; then come the children
        // and a closing -1.
        writer.Write(parent.IsExpanded == true ? 1 : 0);
        writer.Write(parent.ImageIndex);
        writer.Write(parent.SelectedImageIndex);
        writer.Write(0);

        int count = 0;

        while (count < parent.Nodes.Count && writeNode(writer, parent.Nodes[count]))
        {
          count++;
        }

        writer.Write(-1);

        return true;

      }
      return false;
    }


    /// <summary>
    /// In edit mode, compares the unsaved editor or grid state with the stored page and sets
    /// IsModified on a difference, without storing anything. Outside edit mode it only returns the
    /// flag.
    /// </summary>
    public bool CheckModified()
    {
      if (EditPageModeOn)
      {
        if (this.CurrentPage.pageType == (int)RTF.EmbedTypes.FreeContent)
        {
          if (this.richEditArea.Rtf != this.CurrentPage.content)
          {
            this.IsModified = true;
          }
        }
        else
        {
          if (this.CurrentPage.pageType == (int)RTF.EmbedTypes.Table)
          {
            //сохраним табличную информацию
            List<List<string>> tableContent = tableArea.TableContent;

            if (tableContent != null)
            {
              List<int> ColumnsWidth = tableArea.ColumnsWidthList;
              List<string> ColumnsHeaders = tableArea.ColumnsHeadersList;

              if (ColumnsWidth.Count == tableContent[0].Count && ColumnsWidth.Count == ColumnsHeaders.Count)
              {

                if (_rtfConverter.CreateTableContentString(tableContent, ColumnsWidth, ColumnsHeaders) != this.CurrentPage.content)
                {
                  this.IsModified = true;
                }
              }
            }

          }
        }
      }

      return this.IsModified;
    }

    /// <summary>
    /// Writes the file tail from the writer's position: history block, 0, search page (its offset
    /// kept in _findResultsPosition), 0, selected node Tag or 0, 0, count and Tags of expanded
    /// nodes, 0, history ID count and IDs, 0, search ID count and IDs. openNotebook reads the same
    /// sequence and checks each 0 as a guard. Errors are swallowed and the writer is closed here in
    /// every case.
    /// </summary>
    private void rewriteHistoryInformation(BinaryWriter writer)
    {
      try
      {

        _saveHistory(writer);
        writer.Write(0);

        this._findResultsPosition = writer.BaseStream.Position;
        _saveFindResults(writer);
        writer.Write(0);

        if (this.SelectedTreeNode != null && this.SelectedTreeNode.Tag != null)
        {
          writer.Write((int)SelectedTreeNode.Tag);
        }
        else
        {
          writer.Write(0);
        }
        writer.Write(0);
        List<int> expdList = getExpanedNodesList(getRoot());
        writer.Write(expdList.Count);
        foreach (int t in expdList)
        {
          writer.Write(t);
        }
        // возможные поинтеры на дополнительную информацию
        writer.Write(0);


        writer.Write(this._pageIDHistorylist.Count);
        foreach (int pageID in this._pageIDHistorylist)
        {
          writer.Write(pageID);
        }
        writer.Write(0);

        writer.Write(this._pageIDSearchlist.Count);
        foreach (int pageID in this._pageIDSearchlist)
        {
          writer.Write(pageID);
        }

      }
      catch (Exception)
      {
      }
      finally
      {
        if (writer != null)
        {
          writer.Close();
        }
      }
    }


    /// <summary>
    /// сохранение изменений записной книжки в файл
    /// </summary>
    public void SaveNotebookChanges()
    {
      // Public entry point for saving; it does the same as the toolbar button.
      saveNotebookToFile(null, null);
    }
    /// <summary>
    /// Writes the whole file anew (FileMode.Create truncates it): format chars, an 8-byte zero
    /// header preceded by its size, the tree, the ordinary pages, then the tail through
    /// rewriteHistoryInformation. Any exception is shown as an error message. IsModified is cleared
    /// only after the pages are written.
    /// </summary>
    private void saveNotebookToFile(Object sender, EventArgs e)
    {
      string path = getNotebookFilePath();

      BinaryWriter writer = null;
      
      try
      {
        // openNotebook reads with the same 1251 code page, which is single-byte, so char counts
        // equal byte counts in both directions.
        writer = new BinaryWriter(new FileStream(path, FileMode.Create), Encoding.GetEncoding(1251));
        writer.Write(_notebookFormatDefiner, 0, 5);
        // fillTreeView reads this size and skips that many bytes.
        int size = 8;
        // записываем характеристики 
        writer.Write(size);
        byte[] chars = new byte[size];
        writer.Write(chars);
        // записываем дерево
        TreeNode root = getRoot();
        // The root record is written like writeNode's, but the -1 after its children is written
        // after the loop below.
        if (root != null)
        {
          if (root.Text.EndsWith('\0'.ToString()))
          {
            writer.Write(root.Text.Length);
            writer.Write(root.Text.ToCharArray());
          }
          else
          {
            writer.Write(root.Text.Length + 1);
            writer.Write(root.Text.ToCharArray());
            writer.Write(new char[1]);
          }

          int tag = -1;
          if (root.Tag != null)
          {
            int.TryParse(root.Tag.ToString(), out tag);
          }
          writer.Write(tag);
          writer.Write(root.IsExpanded == true ? 1 : 0);
          writer.Write(root.ImageIndex);
          writer.Write(root.SelectedImageIndex);
          writer.Write(0);
        }
        var counter = 0;
        for(; counter < root.Nodes.Count; counter++)
        {
          if(!writeNode(writer, root.Nodes[counter]))
          {
            break;
          }
        }

        // признак кончания информации об узлах дерева
        writer.Write(-1);
        // The second -1 and the 0 are consumed by fillTreeView's trailing reads: it skips the -1,
        // then reads 0, which skips nothing more.
        writer.Write(-1);
        // защитная запись для предотвращения вставки
        // чужеродной информации, если контрольная последовательность по ошибке
        // совпадет с настоящей
        writer.Write(0);
        // определяем число страниц для записи
        int notePageCount = Pages.Count;
        if (Pages.FindIndex(el => el.pageType == (int)EmbedTypes.HistoryFindResult) > -1)
        {
          notePageCount--;
        }
        if (Pages.FindIndex(el => el.pageType == (int)EmbedTypes.SearchResult) > -1)
        {
          notePageCount--;
        }

        writer.Write(notePageCount);
        // записываем страницы
        counter = 0;
        for (; counter < Pages.Count; counter++)
        {
          if (Pages[counter].pageType == (int)EmbedTypes.HistoryFindResult ||
              Pages[counter].pageType == (int)EmbedTypes.SearchResult)
          {
            continue;
          }

          writePage(writer, Pages[counter]);

        }

        // защитная запись для предотвращения вставки
        // текста из чужого блока, если контрольная последовательность
        // по ошибке совпадет с участком записи нумерации пунктов истории
        writer.Write(0);
        // Of these three zeros, getPages reads the first, and getHistoryPage reads the next two as
        // a filler and an empty ID count.
        writer.Write(0);
        writer.Write(0);


        IsModified = false;
        // The tail offset is kept so AddNoteToHistory can later rewrite only the part from here
        // on.
        this._historyPagePosition = writer.BaseStream.Position;
        _notebookFilePath = path;
        rewriteHistoryInformation(writer);

      }

      catch (Exception ex)
      {
        McNotificator.CreateMessage(ex.Message, NotificationEnumMgd.Error);
      }
      finally
      {
        if(writer != null)
        {
          writer.Close();
        }
      }
    }


    /// <summary>
    /// чтение страницы из файла
    /// </summary>
    NotebookPage readPage(BinaryReader reader)
    {
      NotebookPage fromFile;
      fromFile = new NotebookPage();
      // Reading starts at the page type; the caller has already read the ID.
      fromFile.pageType = reader.ReadInt32();
      fromFile.contentSize = reader.ReadInt32();

      // A zero or negative size is treated as an error for ordinary pages, which get a fresh page
      // back; getPages stops when the returned content is null. Search and history pages may be
      // empty and get "".
      if (fromFile.contentSize > 0)
      {
        fromFile.content = new string(reader.ReadChars(fromFile.contentSize));
      }
      else
      {
        if (fromFile.pageType != (int)EmbedTypes.SearchResult &&
            fromFile.pageType != (int)EmbedTypes.HistoryFindResult)
        {
          fromFile = new NotebookPage();
          return fromFile;
        }

        fromFile.content = "";
      }

      fromFile.isFocused = reader.ReadInt32();
      fromFile.selectionsCount = reader.ReadInt32();
      fromFile.addInfo = reader.ReadInt32();
      // A positive addInfo means 4 extra bytes follow, and they are skipped.
      if (fromFile.addInfo > 0)
      {
        reader.BaseStream.Seek(4, SeekOrigin.Current);
      }



      return fromFile;
    }
    /// <summary>
    /// считывание информации о страницах
    /// </summary>
    bool getPages(BinaryReader reader)
    {
      // Replaces Pages with the count-prefixed records. A failed page ends reading with false and
      // keeps the pages read so far. The trailing int, if positive, skips 4 more bytes.
      Pages = new List<NotebookPage>();
      int pageCount = reader.ReadInt32();
      for (int i = 0; i < pageCount; i++)
      {
        int id = reader.ReadInt32();

        NotebookPage fromFile = readPage(reader);
        if (fromFile.content == null)
        {
          return false;
        }

        fromFile.pageID = id;
        Pages.Add(fromFile);
      }

      if (reader.ReadInt32() > 0)
      {
        reader.BaseStream.Seek(4, SeekOrigin.Current);
      }
      return true;
    }
    /// <summary>
    /// считывание информации дерева
    /// </summary>
    bool fillTreeView(BinaryReader reader)
    {
      // Skips the header block and reads the root record; when the header size is 0, a default
      // root is added instead. Children are then filled until the -1 terminator.
      int commonCharCount = reader.ReadInt32();

      if (commonCharCount > 0)
      {
        reader.ReadBytes(commonCharCount);

        // узнаём информацию о корневом узле. 
        TreeNode root = new TreeNode();
        NotebookNode rootInfo;
        rootInfo = new NotebookNode();

        rootInfo.nodeNameSize = reader.ReadInt32();
        if (rootInfo.nodeNameSize < 1)
        {
          return false;
        }

        rootInfo.nodeName = new string(reader.ReadChars(rootInfo.nodeNameSize));
        root.Text = rootInfo.nodeName;

        rootInfo.nodePageRef = reader.ReadInt32();
        root.Tag = rootInfo.nodePageRef;

        rootInfo.nodeState = reader.ReadInt32();
        rootInfo.nodeImage = reader.ReadInt32();
        rootInfo.nodeSelectedImage = reader.ReadInt32();

        if (rootInfo.nodeImage == 1)
        {
          rootInfo.nodeImage = 0;
        }

        root.ImageIndex = rootInfo.nodeImage;
        root.SelectedImageIndex = rootInfo.nodeSelectedImage;

        rootInfo.nodeAdditionalInfo = reader.ReadInt32();
        if (rootInfo.nodeAdditionalInfo > 0)
        {
          reader.BaseStream.Seek(4, SeekOrigin.Current);
        }
        NotebookTree.Nodes.Add(root);
      }
      else
      {
        NotebookTree.Nodes.Add(new TreeNode(Pelvira.WinForms.Properties.NetNotebookResources.Notebook));
      }

      while (fillNode(reader, NotebookTree.Nodes[NotebookTree.Nodes.Count - 1]));

      // Reads the -1 and 0 that saveNotebookToFile writes after the root's children: the -1 is
      // skipped, and a positive value here would skip 4 more bytes.
      int tag = reader.ReadInt32();
      if (tag == -1)
      {
        tag = reader.ReadInt32();
      }


      if (tag > 0)
      {
        reader.BaseStream.Seek(4, SeekOrigin.Current);
      }

      return true;
    }

    /// <summary>
    /// открытие файла записной книжки
    /// </summary>
    bool openNotebook(string filePath)
    {
      // Returns false only when the file is not a notebook or reading fails before the tree is
      // filled. Once the tree and pages are read, a short or malformed tail still returns true
      // with what was read.
      bool bTreeFilled = false;
      int iFormatVersion = 0;
      int iHistoryExpand = 0;
      BinaryReader reader = null;
      try
      {

        FileStream notebookFileInfo = new FileStream(filePath, FileMode.Open);
        //считываем информацию о формате файла
        reader = new BinaryReader(notebookFileInfo, Encoding.GetEncoding(1251));

        char[] formatInfo = new char[5];
        // The second argument is the offset into the array; it is 0 because the stream has just
        // been opened.
        reader.Read(formatInfo, (int)notebookFileInfo.Position, 5);

        // Chars 3 and 4 must be digits giving the version and the history flag, for example 3 and
        // 1 for the format chars written by this class.
        if (!int.TryParse(formatInfo[3].ToString(), out iFormatVersion) ||
            !int.TryParse(formatInfo[4].ToString(), out iHistoryExpand))
        {
          McNotificator.CreateMessage(Pelvira.WinForms.Properties.NetNotebookResources.FileIsNotNotebook, NotificationEnumMgd.Error);
          return false;
        }

        fillTreeView(reader);
        getPages(reader);
        bTreeFilled = true;
        _notebookFilePath = filePath;

        
        // A version above 2 means the history and search pages carry their saved page IDs, and the
        // selection and expanded-node sections follow.
        bool presenceHistoryAndFindIds = iFormatVersion > 2;

        if (!getHistoryPage(reader, presenceHistoryAndFindIds))
        {
          return true;
        }
        // защитная последовательность: метка 4 байта
        if (iFormatVersion > 2 && reader.ReadInt32() != 0)
        {
          return true;
        }

        if (!getSearchPage(reader, presenceHistoryAndFindIds))
        {
          return true;
        }

        //for обратная совместимость (1.1).
        if (iFormatVersion > 2)
        {
          // защитная последовательность: метка 4 байта
          if (reader.ReadInt32() != 0)
          {
            return true;
          }

          //выделенный пункт
          int selPointTag = reader.ReadInt32();
          // The saved selection is restored by Tag; when no node has that Tag, the search node is
          // selected.
          TreeNode selNode = getNodeByTag(getRoot(), selPointTag);
          if (selNode == null)
          {
            SelectedTreeNode = getSearchNode();
          }
          else
          {
            SelectedTreeNode = selNode;
          }

          //защитная последовательность: метка 4 байта
          if (reader.ReadInt32() != 0)
          {
            return true;
          }

          //узлы, которые раскрыты
          int countExpandNodes = reader.ReadInt32();
          // Expanded nodes are expanded again by Tag, and tags that match no node are skipped.
          for (int i = 0; i < countExpandNodes; i++)
          {
            int nodeTag = reader.ReadInt32();
            TreeNode expdNode = getNodeByTag(getRoot(), nodeTag);
            if (expdNode != null)
            {
              expdNode.Expand();
            }
          }

          //страницы истории
          if (iHistoryExpand > 0)
          {
            //защитная последовательность: метка 4 байта
            if (reader.ReadInt32() != 0)
            {
              return true;
            }
            // The ID lists are appended to, so callers clear them first, as loadNotebookFromFile
            // does.
            int histListSize = reader.ReadInt32();

            for (int i = 0; i < histListSize; i++)
            {
              int histElempageID = reader.ReadInt32();
              this._pageIDHistorylist.Add(histElempageID);
            }

            //защитная последовательность: метка 4 байта
            if (reader.ReadInt32() != 0)
            {
              return true;
            }

            int searchListSize = reader.ReadInt32();

            for (int i = 0; i < searchListSize; i++)
            {
              int histElempageID = reader.ReadInt32();
              this._pageIDSearchlist.Add(histElempageID);
            }

          }
        }


        return true;
      }
      catch
      {
        // An exception after the tree has been filled still counts as success.
        if (!bTreeFilled)
        {
          McNotificator.CreateMessage(Pelvira.WinForms.Properties.NetNotebookResources.FileReadingError, NotificationEnumMgd.Error);
          return false;
        }

        return true;
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
      }
    }

    /// <summary>
    /// Clears the tree and the ID lists before opening, because openNotebook appends to both; a
    /// failed open leaves the tree empty. An IOException, such as a file in use, shows the in-use
    /// message, and other exceptions are dropped.
    /// </summary>
    private void loadNotebookFromFile(Object sender, EventArgs e)
    {
      string filePath = "";
      //запрашиваем имя файла...
      OpenFileDialog notebookFile = new OpenFileDialog();
      notebookFile.Filter = Pelvira.WinForms.Properties.NetNotebookResources.OpenNotebookFileFilter;
      if (notebookFile.ShowDialog() == DialogResult.OK)
      {


        try
        {
          filePath = notebookFile.FileName;
          NotebookTree.Nodes.Clear();
          _pageIDHistorylist.Clear();
          _pageIDSearchlist.Clear();
          if (!openNotebook(filePath))
          {
            NotebookTree.Nodes.Clear();
            return;

          }

          NotebookTree.ImageList = getThreeImageList();
          // The default page is shown after loading, not the page of the restored selection.
          CurrentPage = _defaultPage;

        }
        catch (Exception de)
        {
          if (de is IOException)
          {
            McNotificator.CreateMessage(Pelvira.WinForms.Properties.NetNotebookResources.FileIsInUse, NotificationEnumMgd.Error);

          }

        }
      }
    }
    /// <summary>
    /// обрабочтик выбора узла дерева
    /// </summary>
    NotebookPage getPageByNode(TreeNode node)
    {
      // Only leaf nodes map to pages: history and search nodes are matched by page type, others by
      // the ID in Tag. A node with children, a non-int Tag or an ID with no page returns
      // _defaultPage.
      if (node.GetNodeCount(true) < 1)
      {
        if (node.ImageIndex == (int)RTF.EmbedTypes.HistoryFindResult)
        {
          int historyPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.HistoryFindResult);
          if (historyPageIndex > -1)
          {
            return Pages[historyPageIndex];
          }

        }

        if (node.ImageIndex == (int)RTF.EmbedTypes.SearchResult)
        {
          int searchPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.SearchResult);
          if (searchPageIndex > -1)
          {
            return Pages[searchPageIndex];
          }

        }

        if (node.Tag is int)
        {
          int pageID = (int)(node.Tag);
          for (int i = 0; i < Pages.Count; i++)
          {
            if (pageID == Pages[i].pageID)
            {
              return Pages[i];
            }
          }

          return _defaultPage;


        }

        return _defaultPage;
      }

      return _defaultPage;
    }

    /// <summary>
    /// Runs on mouse click: selects the node, which updates the toolbar buttons, then shows its
    /// page.
    /// </summary>
    private void chooseNode(Object sender, TreeNodeMouseClickEventArgs e)
    {
      TreeNode newNode = e.Node;
      this.SelectedTreeNode = newNode;

      NotebookPage page = getPageByNode(newNode);
      this.CurrentPage = page;
    }
    /// <summary>
    /// инициализация иконок записной книжки
    /// </summary>
    ImageList getThreeImageList()
    {
      // Index order matters: 0 and 1 are toggled for collapsed and expanded sections, 2 is set for
      // pages and 3 for tables, and history and search nodes use their page-type value as the
      // index.
      ImageList imgList = new ImageList();
      imgList.Images.Add(global::Pelvira.AplicationServices.McContext.CommonImageList[223]);
      imgList.Images.Add(global::Pelvira.AplicationServices.McContext.CommonImageList[224]);
      imgList.Images.Add(global::Pelvira.AplicationServices.McContext.CommonImageList[225]);
      imgList.Images.Add(global::Pelvira.AplicationServices.McContext.CommonImageList[226]);
      imgList.Images.Add(global::Pelvira.AplicationServices.McContext.CommonImageList[660]);
      imgList.Images.Add(global::Pelvira.AplicationServices.McContext.CommonImageList[242]);
      return imgList;
    }
    /// <summary>
    /// получение пути записной книжки - запись в переменнуюнимя файла записной книжки
    /// </summary>
    string getNotebookFilePath()
    {
      // The data path is set up once per process: the kRuntime type for the runtime application
      // without the Win32DMC bit and with Russian language, kRuntimeEn otherwise.
      if (!_bGetDataPathCalled)
      {
        Int32 wConfigurationID = (Int32)McContext.ConfigurationID;
        if (McContext.ApplicationID == (ApplicationID) ApplicationTypes.kMcadRunTime &&
          (wConfigurationID & (Int32)LocalConfigurationID.Win32DMC) != (Int32)LocalConfigurationID.Win32DMC
          && McContext.LanguageID == LanguageID.Russian)
        {
          McContext.GetDataPath(McContext.DataPathType.kRuntime);
        }
        else
        {
          McContext.GetDataPath(McContext.DataPathType.kRuntimeEn);
        }

        _bGetDataPathCalled = true;
      }

      // The path is the first entry of string parameter 7115; a null or empty list yields "".
      List<string> sData = McParamManager.GetStringListParam(7115);
      if (sData != null && sData.Count > 0)
      {
        return sData[0];
      }

      return "";
    }
    /// <summary>
    /// чтение страницы поиска
    /// </summary>
    bool getSearchPage(BinaryReader reader, bool hasReaderHistoryFindIds)
    {
      // Ensures there is a search page and a search node. An existing pair is reused and keeps its
      // ID; otherwise a node is added under the root with a fresh ID in its Tag, and an empty page
      // is appended.
      int searchPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.SearchResult);
      TreeNode searchNode = getSearchNode();

      NotebookPage searchPage = new NotebookPage();
      searchPage.pageType = (int)EmbedTypes.SearchResult;
      int newId = generateNewUniquePageId();
      if (searchPageIndex != -1 && searchNode != null)
      {
        searchNode.Tag = Pages[searchPageIndex].pageID;
        searchPage = Pages[searchPageIndex];
        newId = searchPage.pageID;
        this._findResultsPosition = reader.BaseStream.Position;
      }
      else
      {
        TreeNode root = getRoot();
        root.Nodes.Add(new TreeNode(Pelvira.WinForms.Properties.NetNotebookResources.SearchResult));
        searchNode = root.LastNode;
        searchNode.ImageIndex = (int)EmbedTypes.SearchResult;
        searchNode.SelectedImageIndex = (int)EmbedTypes.SearchResult;
        searchNode.Tag = newId;
        Pages.Add(searchPage);

        searchPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.SearchResult);
      }


      // If data remains, the page is read. With a version above 2, the saved ID comes before the
      // record and replaces the fresh ID on both node and page. At the end of the stream the
      // default page is used.
      if (reader.BaseStream.Position < reader.BaseStream.Length)
      {
        this._findResultsPosition = reader.BaseStream.Position;
        if (reader.BaseStream.Position >= reader.BaseStream.Length)
          searchPage = _defaultPage;
        if (searchPage.content == null || searchPage.content == '\0'.ToString())
        {
          int formerId = newId;
          if (hasReaderHistoryFindIds)
          {
            formerId = reader.ReadInt32();
          }

          searchPage = readPage(reader);

          if (formerId != newId)
          {
            newId = formerId;
            searchNode.Tag = formerId;
          }
        }

      }
      else
      {
        searchPage = _defaultPage;
      }
      if (this._findResultsPosition <= 0)
      {
        _findResultsPosition = reader.BaseStream.Position;
      }

      // Type, size and ID are set before the page is written back at its index.
      searchPage.pageType = (int)RTF.EmbedTypes.SearchResult;
      searchPage.contentSize = searchPage.content.Length;
      searchPage.pageID = newId;

      Pages[searchPageIndex] = searchPage;

      return true;
    }

    /// <summary>
    /// чтение страницы истории
    /// </summary>
    bool getHistoryPage(BinaryReader reader, bool hasReaderHistoryFindIds)
    {

      // Pairs the history node and page the same way getSearchPage does, with a new node labelled
      // by the LastAdded resource.
      int historyPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.HistoryFindResult);
      TreeNode historyNode = getHistoryNode();

      NotebookPage histPage = new NotebookPage();
      histPage.pageType = (int)EmbedTypes.HistoryFindResult;
      int newId = generateNewUniquePageId();
      if (historyPageIndex != -1 && historyNode != null)
      {
        historyNode.Tag = Pages[historyPageIndex].pageID;
        histPage = Pages[historyPageIndex];
        newId = histPage.pageID;
        this._historyPagePosition = reader.BaseStream.Position;
      }
      else
      {
        TreeNode root = getRoot();
        root.Nodes.Add(new TreeNode(Pelvira.WinForms.Properties.NetNotebookResources.LastAdded));
        historyNode = root.LastNode;
        historyNode.ImageIndex = (int)EmbedTypes.HistoryFindResult;
        historyNode.SelectedImageIndex = (int)EmbedTypes.HistoryFindResult;
        historyNode.Tag = newId;
        Pages.Add(histPage);

        historyPageIndex = Pages.FindIndex(el => el.pageType == (int)EmbedTypes.HistoryFindResult);
      }



      if (reader.BaseStream.Position < reader.BaseStream.Length)
      {
        // Consumes the two zeros written after the pages, as a filler int and an empty ID count,
        // then records the tail offset.
        reader.ReadInt32();
        int count = reader.ReadInt32();
        for(var i = 0; i < count; i++)
        {
          reader.ReadInt32();
        }
        this._historyPagePosition = reader.BaseStream.Position;

        // Skips the marker and its null char, then reads the history page the way getSearchPage
        // reads its page.
        reader.ReadChars(_historyFindResults.Length + 1);
        if (reader.BaseStream.Position >= reader.BaseStream.Length)
          histPage = _defaultPage;
        if (histPage.content == null || histPage.content == '\0'.ToString())
        {
          int formerId = newId;
          if (hasReaderHistoryFindIds)
          {
            formerId = reader.ReadInt32();
          }
         
          histPage = readPage(reader);
          
          if (formerId != newId)
          {
            newId = formerId;
            historyNode.Tag = formerId;
          }
        }

      }
      else
      {
        histPage = _defaultPage;
      }
      // When no offset has been recorded, the current position is used.
      if(this._historyPagePosition <= 0)
      {
        _historyPagePosition = reader.BaseStream.Position;
      }

      histPage.pageType = (int)RTF.EmbedTypes.HistoryFindResult;
      histPage.contentSize = histPage.content.Length;
      histPage.pageID = newId;

      Pages[historyPageIndex] = histPage;

      return true;
    }


    /// <summary>
    /// получение корня дерева
    /// </summary>
    private TreeNode getRoot()
    {
      // Returns the first top-level node, or null for an empty tree; the parent walk ends at once
      // because top-level nodes have no parent.
      if (NotebookTree.Nodes.Count != 0)
      {
        TreeNode root = NotebookTree.Nodes[0];
        while (root.Parent != null)
          root = root.Parent;

        return root;
      }
      return null;
    }


    /// <summary>
    /// Lists the table pages that have a tree node, with the node text as the name and the
    /// serialized table string as the content.
    /// </summary>
    public List<NotebookTableInfo> GetNotebookTables()
    {
      List<NotebookTableInfo> retList = new List<NotebookTableInfo>();
      if(Pages != null)
      {
        foreach(NotebookPage page in Pages)
        {
          if (page.pageType == (int)EmbedTypes.Table)
          {
            NotebookTableInfo currTab = new NotebookTableInfo();
            TreeNode tblTreeNode = getNodeByTag(getRoot(), page.pageID);
            if (tblTreeNode != null)
            {
              currTab.TableName = tblTreeNode.Text;
              currTab.TableContent = page.content;
              retList.Add(currTab);
            }
          }
        }
      }
      return retList;
    }

    /// <summary>
    /// The history editor is not a child control, so it is disposed here separately after the base
    /// disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
      if(!_historyRichEdit.IsDisposed)
      {
        _historyRichEdit.Dispose();
      }
      
    }

    /// <summary>
    /// Lays out the toolbar above a split container with the tree on the left and, on the right,
    /// the rich editor and the grid, both docked to fill; the CurrentPage setter shows one and
    /// hides the other. The editor starts hidden and read-only with numbering off, and receives
    /// InitContMenu to build its context menu.
    /// </summary>
    private void InitializeComponent()
    {
      //#7433 расстояния между элементами всегда должны быть одинаковыми. Чтобы гарантированно выдержать это во всех элементах
      //отступ добавляется из настроечных процедур.
      int dist10 = Pelvira.AplicationServices.McSmartDialogControlCenter.ControlSpacing;

      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();

      // Добавлено разделение с помощью SplitContainer
      this.SplitContainer = new System.Windows.Forms.SplitContainer();
      this.NotebookTree = new System.Windows.Forms.TreeView();

      this.richEditArea = new Pelvira.WinForms.NoteRichEdit(InitContMenu);
      this.NoteBookToolBar = new Pelvira.WinForms.NotebookToolBar();
      
      this.tableArea = new NotebookTable();

      this.tableLayoutPanel1.SuspendLayout();

      // Добавлено продолжение конструктора для элементов:
      ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).BeginInit();
      this.SplitContainer.Panel1.SuspendLayout();
      this.SplitContainer.Panel2.SuspendLayout();
      this.SplitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.NoteBookToolBar, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.SplitContainer, 0, 1);//Добавлено отображение SplitContainer
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // SplitContainer
      // 
      this.SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.SplitContainer.Margin = new System.Windows.Forms.Padding(0);
      this.SplitContainer.Name = "NotebookSplitContainer"; //Переименовано на отдельное имя.      
      this.SplitContainer.Panel1.Controls.Add(this.NotebookTree);
      this.SplitContainer.Panel2.Controls.Add(this.richEditArea);
      // В Panel2 SplitContainer-а добавляется tableArea (Размещние таблицы на richEditArea).
      this.SplitContainer.Panel2.Controls.Add(this.tableArea);
      this.SplitContainer.SplitterWidth = Pelvira.AplicationServices.McSmartDialogControlCenter.SplitterThickness;   //Добавлен отступ отделения tLP1 и SplitContainer
      this.SplitContainer.TabIndex = 0;
      // 
      // Notebook Tree
      //  
      this.NotebookTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.NotebookTree.Margin = new System.Windows.Forms.Padding(0);
      this.NotebookTree.Name = "NotebookTree";
      this.NotebookTree.TabIndex = 0;//Это не трогаем
      // 
      // NoteBookToolBar
      // 
      this.NoteBookToolBar.AutoSize = true;
      this.NoteBookToolBar.Dock = System.Windows.Forms.DockStyle.Fill;

            this.NoteBookToolBar.Margin = new System.Windows.Forms.Padding(0, 0, 0, dist10 / 2);
      this.NoteBookToolBar.TabIndex = 0;//Это не трогать - расположение. И так всё ОК.
      //
      // Table Area
      //
      this.tableArea.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.tableArea.Margin = new System.Windows.Forms.Padding(0);
      this.tableArea.Name = "tableArea";
      this.tableArea.Dock = DockStyle.Fill;
      //
      // richEditArea
      //
      this.richEditArea.ArabicBracketNumDescriptorID = 0;
      this.richEditArea.ArabicPointNumDescriptorID = 0;
      this.richEditArea.BulletNumDescriptorID = 0;
      this.richEditArea.ArabicSimpleNumDescriptorID = 0;
      this.richEditArea.HyphenBulletNumDescriptorID = 0;
      this.richEditArea.CustomNumDescriptorID = 0;
      this.richEditArea.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.richEditArea.Dock = System.Windows.Forms.DockStyle.Fill;
      this.richEditArea.IsReadOnly = true;
      this.richEditArea.Margin = new System.Windows.Forms.Padding(0);
      this.richEditArea.Name = "richEditArea";
      this.richEditArea.Numeration = Pelvira.WinForms.Controls.RichEdit.NumerationMode.None;
      this.richEditArea.Position = -1;
      this.richEditArea.ScrollBars = (System.Windows.Forms.ScrollBars.Vertical | System.Windows.Forms.ScrollBars.Horizontal);
      this.richEditArea.SuspendRefresh = false;
      this.richEditArea.TabIndex = 0;//Это не трогать - расположение. И так всё ОК.
      this.richEditArea.Visible = false;

      // 
      // Notebook
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(630, 380);
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "Notebook";
      this.Text = "Notebook";                  
      this.tableLayoutPanel1.ResumeLayout(true);

      // Добавлено завершение инициализации компонентов.
      this.SplitContainer.Panel1.ResumeLayout(true);
      this.SplitContainer.Panel2.ResumeLayout(true);
      ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).EndInit();
      this.SplitContainer.ResumeLayout(true);
      this.ResumeLayout(true);
     }
    #endregion
  }
}
