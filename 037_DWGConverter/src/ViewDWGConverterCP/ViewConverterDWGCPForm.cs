/*
 * Lists the text-bearing objects of one chosen drawing category, re-decodes selected strings
 * between code pages, and writes the chosen results back through a ConverterCP. Picking a category
 * runs factoryCPDWG, which builds the matching converter, and dataDisplay fills the list box with
 * one ItemDWG per object that has non-empty text. Decoding fills the grid with hidden Id, Before
 * and After columns, either from two chosen code pages or, in auto mode, from per-row candidate
 * lists kept in m_listConvertingString. Applying sends each row's id and its "Before---->After"
 * text to commitDB, then reloads the list and clears the grid.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DWGConverter;

using Teigha.DatabaseServices;
using Teigha.Runtime;
using DWGConverterCP.Properties;
using Exception = System.Exception;

namespace ViewDWGConverterCP
{
	public class ViewConverterDWGCPForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Converter for the category currently picked in comboTable; null when the pick has no
		/// matching converter, and every handler that reads strings checks or relies on that.
		/// </summary>
		private ConverterCP m_ConverterCP;
		/// <summary>
		/// Maps each code-page display name to its number; built from the two parallel arrays
		/// below, so it lacks the final free-entry name.
		/// </summary>
		private Dictionary<string,int> m_CodePageDict;
		/// <summary>
		/// Auto-mode candidates, one inner list per grid row in row order;
		/// createListComboSelectOption indexes it by the current row's index, so it is only valid
		/// while the grid rows come from the same auto run.
		/// </summary>
		private List<List<ConvertingString>> m_listConvertingString;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox comboTable;
		private System.Windows.Forms.ListBox listBoxInString;
		private System.Windows.Forms.GroupBox groupBoxInputData;
		private System.Windows.Forms.Button buttonSelectAll;
		private System.Windows.Forms.ComboBox comboInCP;
		private System.Windows.Forms.ComboBox comboOutCP;
		private System.Windows.Forms.Button buttonConverting;
		private System.Windows.Forms.GroupBox groupBoxInCp;
		private System.Windows.Forms.Button buttonSelectAllOutCPList;
		private System.Windows.Forms.Button buttonApplyToSelect;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupOutput;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.GroupBox groupBoxOutCp;
		private System.Windows.Forms.GroupBox groupBoxModeDecoding;
		private System.Windows.Forms.RadioButton radioButtonAuto;
		private System.Windows.Forms.RadioButton radioButtonManually;
		private System.Windows.Forms.ComboBox comboBoxOptionSelect;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripProgressBar toolStropProgressBar;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.DataGridView dataGridViewOut;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.DataGridViewTextBoxColumn Before;
		private System.Windows.Forms.DataGridViewTextBoxColumn After;
		private System.Windows.Forms.DataGridViewTextBoxColumn Id;
		/// <summary>
		/// Index 0 is a placeholder: enableBtn keeps the apply buttons off while it is selected,
		/// and factoryCPDWG has no branch for it.
		/// </summary>
		string[] listComdo={Resources.STR_SELECT,Resources.STR_LAYER,Resources.STR_TEXT_STYLE,Resources.STR_DIMSTYLE,Resources.STR_BLOCKS,Resources.STR_LAYOUT,
							Resources.STR_LINE_TYPE,Resources.STR_TEXT,Resources.STR_MTEXT,Resources.STR_HELP}; // конвертируемые объекты

		/// <summary>
		/// Parallel to listCPName by index, e.g. index 1 "cp866" pairs with 866 and index 3
		/// "Windows-1251" with 1251; it is one entry shorter than listCPName.
		/// </summary>
		int [] listCPVal={ 855,866,1250,1251,1252,1253,1254,1255,1256,1258,20866,20880,21866,28595,65001 };
		/// <summary>
		/// The last entry has no number; choosing it makes the combo editable so a code page number
		/// can be typed instead.
		/// </summary>
		string[] listCPName={"IBM855","cp866","Windows-1250","Windows-1251","Windows-1252","Windows-1253","Windows-1254","Windows-1255","Windows-1256","Windows-1258","KOI-8R","IBM880","KOI-8U","ISO-8859-5","UTF-8",Resources.STR_ENTER }; 
		/// <summary>
		/// Joins a row's before and after text into the one string handed to commitDB and
		/// getNewString, e.g. "abc" and "xyz" give "abc----&gt;xyz".
		/// </summary>
		String separator="---->";
		public ViewConverterDWGCPForm()
		{
			// Controls must exist before loadResString and initForm touch them, and the code page
			// dictionary must exist before any decoding reads it.
			InitializeComponent();
			loadResString(); //загрузка ресурсов
			initForm();
			createDictCodePage();//создание словаря кодовых страниц
			// No category is selected yet here, so this yields null and dataDisplay only clears
			// the list.
			m_ConverterCP=factoryCPDWG();//инициализация
			dataDisplay();
			m_listConvertingString=new List<List<ConvertingString>>();
			// Setting the index raises comboTable_SelectedIndexChanged_1, which rebuilds the
			// converter and list for the placeholder entry.
			comboTable.SelectedIndex=0;
		}


		
	public ViewConverterDWGCPForm(string name):this()
	{
		// An unknown name gives IndexOf -1, which clears the category selection, so the converter
		// becomes null and the list stays empty.
		selectInd( name);
	}

	/// <summary>
	/// прогресбар
	/// </summary>
	/// <param name="len"></param>
	private void initProgressBar(int len)
	{
		// Each long loop calls this first and then forces Value to Maximum and hides the bar, so
		// the bar ends full even when fewer steps were taken.
		toolStropProgressBar.Visible=true;
		toolStropProgressBar.Value=0;
		toolStropProgressBar.Maximum=len;
		toolStropProgressBar.Step=1;
	}

		

		/// <summary>
		/// загрузка ресурсов
		/// </summary>
		private void loadResString()
		{
			Text=Resources.STR_TITLE;
			buttonSelectAll.Text=Resources.STR_SELECT_ALL;
			buttonConverting.Text=Resources.STR_DECODE;
			buttonSelectAllOutCPList.Text=Resources.STR_SELECT_ALL;
			buttonApply.Text=Resources.STR_APLLY;
			buttonApplyToSelect.Text=Resources.STR_APPLY_TO_SELECT;
			buttonClose.Text=Resources.STR_CLOSE;
			buttonHelp.Text=Resources.STR_HELP;
			groupBoxInputData.Text=Resources.STR_DECODING;
			groupBoxInCp.Text=Resources.STR_SOURCE_ENCODING;
			groupBoxOutCp.Text=Resources.STR_DISPLAYED_AS;
			groupOutput.Text=Resources.STR_OUTPUT;
			groupBoxModeDecoding.Text=Resources.STR_MODE_DECODING;
			radioButtonManually.Text=Resources.STR_MANUALLY;
			radioButtonAuto.Text=Resources.STR_AUTODETECT;
			dataGridViewOut.Columns[0].HeaderText=Resources.STR_BEFORE;
			dataGridViewOut.Columns[1].HeaderText=Resources.STR_AFTER;
		}
		
/// <summary>
/// установка свойств панелей конвертера
/// </summary>
private void initForm()
{
	// Cleared because the designer list may hold entries; the code page combos are only appended
	// to, which relies on this running once per form.
	comboTable.Items.Clear();
	foreach(string str in listComdo)
	{
		comboTable.Items.Add(str);
	}
	
	foreach( string name in listCPName)
	{
		comboInCP.Items.Add(name);
		comboOutCP.Items.Add(name);
	}
	// Both selections raise selectComboBoxStyle, which keeps these combos in pick-only mode since
	// neither is the free-entry item.
	comboInCP.SelectedIndex=1;// кирилица cp866
	comboOutCP.SelectedIndex=3;//кирилица вин1251

	radioButtonManually.Checked=true;
	
}

private void selectInd(string name)
{
	comboTable.SelectedIndex=comboTable.Items.IndexOf(name);
}

/// <summary>
/// создание словаря кодовых страниц
/// </summary>
private void createDictCodePage()
{
	m_CodePageDict=new Dictionary<string, int>();
	
	// Loops over the shorter value array, so the free-entry name never gets a key and getCP fails
	// on it unless a number was typed.
	for(int i=0;i<listCPVal.Length;i++)
		m_CodePageDict.Add(listCPName[i], listCPVal[i]);
}

/// <summary>
/// отображение данных
/// </summary>
private void dataDisplay()
{
	listBoxInString.Items.Clear ();
	if(m_ConverterCP==null) return;
     

    ObjectId[] ids = m_ConverterCP.getCollectionIds (); 
	if(ids!=null ) 
	{
		initProgressBar(ids.Length);
		foreach(ObjectId id in ids)
		{
			if(m_ConverterCP[id]!="")
			{
				listBoxInString.Items.Add ( new ItemDWG(id, m_ConverterCP[id]));
				toolStropProgressBar.PerformStep();
			}
		} 
		toolStropProgressBar.Value=toolStropProgressBar.Maximum;
		toolStropProgressBar.Visible=false;
	}
	enableBtn();
}

		/// <summary>
		/// выбор таблицы
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboTable_SelectedIndexChanged_1(object sender, EventArgs e)
		{
			// Runs before the grid is cleared, and dataDisplay calls enableBtn again at its end
			// with the cleared grid.
			enableBtn();
			Cursor=Cursors.AppStarting ;
			listBoxInString.Enabled=false;
			// Old rows must go before the converter changes, or Apply would commit ids from the
			// previous category through the new converter.
			dataGridViewOut.Rows.Clear ();
			m_ConverterCP = factoryCPDWG();
			dataDisplay();
			Cursor=Cursors.Default;
			listBoxInString.Enabled=true; 
		}

		/// <summary>
		/// выбор таблицы
		/// </summary>
		/// <returns></returns>
		private ConverterCP factoryCPDWG()
		{
			  // Compares the item text against resource strings, so a category whose text matches
			  // no branch, including the placeholder, yields null.
			  ConverterCP converter = null;
			if(comboTable.SelectedItem ==null)
				return null;
		   string str=comboTable.SelectedItem.ToString();
		  if(str == Resources.STR_MTEXT)
              converter= new MTextConverter();	 
		  else if(str == Resources.STR_TEXT)
              converter = new DBTextConverter(); 
		  else if(str == Resources.STR_LAYER)
			  converter = new LayerTableConverter(); 
		  else if(str == Resources.STR_DIMSTYLE)
              converter = new DimstyleTableConverter(); 
		  else if(str == Resources.STR_LAYOUT)
			  converter = new LayoutDictionaryConverter();
		  else if(str == Resources.STR_LINE_TYPE)
			  converter = new LinetypeTableConverter(); 
		  else if(str == Resources.STR_SELECT_TEXT)
              converter = new SelectTextConverter(); 
          else if (str == Resources.STR_BLOCKS)
              converter = new BlockTableConverter();
		  else if (str == Resources.STR_TEXT_STYLE)
              converter = new TextStyleConverter();
		  return converter;
		}


/// <summary>
/// выбрать все
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void buttonSelectAll_Click(object sender, EventArgs e)
{

	Cursor=Cursors.AppStarting ;
	listBoxInString.Enabled=false;
	setSelectedItems(listBoxInString,true);
	Refresh();
	listBoxInString.Enabled=true; 
	Cursor=Cursors.Default;
}

/// <summary>
/// декодирование
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void buttonConverting_Click(object sender, System.EventArgs e)
{
	// The option list and grid are emptied first so no candidate from a previous run stays visible
	// next to new rows.
	comboBoxOptionSelect.Items.Clear();
	dataGridViewOut.Rows.Clear();
	Cursor=Cursors.AppStarting ;
	dataGridViewOut.Enabled=false;
	converting();
	comboBoxOptionSelectEnabled();
	Refresh();
	Cursor=Cursors.Default; 
	dataGridViewOut.Enabled=true;
}

/// <summary>
/// установка параметров enabled для comboBoxOptionSelect 
/// </summary>
private void comboBoxOptionSelectEnabled()
{
	// The candidate combo is only usable in auto mode with rows present; in manual mode its stale
	// items are also dropped.
	if(dataGridViewOut.Rows.Count >0 )
	{
		if(!radioButtonManually.Checked) comboBoxOptionSelect.Enabled=true;
		else
		{
			comboBoxOptionSelect.Items.Clear();
			comboBoxOptionSelect.Enabled=false;
		}
	}
	else comboBoxOptionSelect.Enabled=false;
}

/// <summary>
/// конвертирование
/// </summary>
private void converting()
{
	// Detached so adding rows does not build candidate lists before m_listConvertingString is
	// filled; only auto mode attaches it again.
	dataGridViewOut.SelectionChanged-=dataGridViewOut_SelectedIndexChanged;
	dataGridViewOut.Rows.Clear();
	if(m_ConverterCP==null) return;
	
	// Both arrays walk SelectedItems in the same order, so index i of strs and selectedObj
	// describes the same list item.
	string[] strs=getSelectItemsString(listBoxInString);//выбранные данные
	ObjectId[] selectedObj=getSelectedObjectId(listBoxInString);
	// Read even in auto mode, so an invalid code page entry stops auto decoding too.
	int codePageIn=getCP(comboInCP);//исходная кодовая страница
	if(codePageIn == -1){enableBtn();return ;};
	
	int codePageOut=getCP(comboOutCP);//конечная кодовая страница
	if(codePageOut == -1){enableBtn();return ;};

	try
		{   
		 List<string> newStrings;
  			//выбор способа декодирования
		 
			m_listConvertingString.Clear();
			if(radioButtonAuto.Checked)
			{
 				 // The candidate lists are built from the ids while the chosen strings come from
 				 // the list texts; rows rely on both lining up with selectedObj.
 				 m_listConvertingString=m_ConverterCP.autoConverterList(selectedObj);
				 newStrings=m_ConverterCP.autoConverter(strs);
				 dataGridViewOut.SelectionChanged+=dataGridViewOut_SelectedIndexChanged;
			}
			else  newStrings=m_ConverterCP.getStringConvertingList (selectedObj ,  codePageIn , codePageOut);

			int length=selectedObj.Length ;
			initProgressBar(length);
			for(int i=0; i<length;i++)
			{
 				dataGridViewOut.Rows.Add();
				// The raw ObjectId is stored in the hidden Id column so getListItem and
				// getSelectItems can cast it back.
				dataGridViewOut.Rows[i].Cells["Id"].Value=selectedObj[i];
				dataGridViewOut.Rows[i].Cells["Before"].Value=m_ConverterCP[selectedObj[i]]; 
				// Relies on the converter returning one string per selected id in the same order;
				// a shorter list throws and ends in the error message below.
				dataGridViewOut.Rows[i].Cells["After"].Value=newStrings[i];
				toolStropProgressBar.PerformStep();
			} 
			toolStropProgressBar.Value=toolStropProgressBar.Maximum;
			toolStropProgressBar.Visible=false;
			try
		    {
			 // Selecting the first row after the handler is attached lets auto mode fill the
			 // candidate combo for it.
			 if( dataGridViewOut.Rows.Count >0)
               dataGridViewOut.Rows[0].Selected=true; 
			}
			finally
			{
			enableBtn();
			}
		}
		catch(Exception )
		{
			// Any failure while decoding is reported as an unsupported code page, whatever its
			// cause.
			MessageBox.Show(Resources.STR_MSG_CODE_PAGE_NOT_SUPPORT,Resources.STR_MSG_TITLE_ERROR,MessageBoxButtons.OK,MessageBoxIcon.Error);
			enableBtn();
		}
}

/// <summary>
/// обозначение кнопок
/// </summary>
private void enableBtn()
{
	// Apply, Apply to selected and Select all need grid rows and a real category; the candidate
	// combo also needs auto mode.
	bool enable=true;
	if(dataGridViewOut.Rows.Count<1) 
	{enable=false; comboBoxOptionSelect.Items.Clear();}
	if(comboTable.SelectedIndex<1)enable=false;
	
	buttonApply.Enabled=enable;
	buttonApplyToSelect.Enabled=enable;
 
	buttonSelectAllOutCPList.Enabled=enable;
	if(radioButtonManually.Checked) enable=false;
	comboBoxOptionSelect.Enabled=enable;
}




/// <summary>
/// получить содержимое comboCP
/// </summary>
/// <param name="cmb"></param>
/// <returns></returns>
private int getCP(ComboBox cmb)
{
	try
	{
	// Index -1 means the text was typed in the editable combo, e.g. "1251" gives 1251; text that
	// is not a number throws and ends as -1.
	if(cmb.SelectedIndex==-1)
	     return Convert.ToInt32(cmb.Text);
	else
			return m_CodePageDict[cmb.SelectedItem.ToString() ];
	}
	catch(Exception)
	{
		
		// Callers treat -1 as the failure signal and stop, so the message here is the only
		// feedback.
		MessageBox.Show(Resources.STR_MSG_CODE_PAGE_NOT_SUPPORT,Resources.STR_MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
		return -1;
	}
}

/// <summary>
/// все элементы datagridview
/// </summary>
/// <param name="datagrid"></param>
/// <returns></returns>
private List<ItemDWG> getListItem(DataGridView datagrid)
{
	List<ItemDWG> list=new List<ItemDWG>();
	foreach(DataGridViewRow row in datagrid.Rows)
	{
		// The cast needs the ObjectId placed in the Id cell by converting; null cell values become
		// empty text in the concatenation.
		ObjectId id=(ObjectId)row.Cells["Id"].Value;
		string name= row.Cells["Before"].Value?.ToString() +separator+row.Cells["After"].Value?.ToString() ;
		list.Add (new ItemDWG(id, name) );
	}
	return list;
}

/// <summary>
/// выбранные элементы datagridview
/// </summary>
/// <param name="datagrid"></param>
/// <returns></returns>
private List<ItemDWG > getSelectItems(DataGridView datagrid)
{
	List<ItemDWG> list=new List<ItemDWG>();
	// Unlike getListItem, only the highlighted rows are taken, in SelectedRows order.
	foreach(DataGridViewRow row in datagrid.SelectedRows)
	{
		ObjectId id=(ObjectId)row.Cells["Id"].Value;
		string name=row.Cells["Before"].Value?.ToString() +separator+row.Cells["After"].Value?.ToString() ;
		list.Add (new ItemDWG(id, name) );
	}
	
	return list;
}


/// <summary>
/// выбирает  объекты  из listbox 
/// </summary>
/// <param name="listbox"></param>
/// <returns></returns>
private string[] getSelectItemsString(ListBox listbox)
{
	List<string> list=new List<string>();
	foreach(object obj in listbox.SelectedItems)
	{
		list.Add(obj.ToString ());
	}
	return list.ToArray();
}

/// <summary>
/// выбранные элементы datagridview
/// </summary>
/// <param name="datagrid"></param>
/// <returns></returns>
private string[] getSelectItemsString(DataGridView datagrid)
{
	List<string> list=new List<string>();
	foreach(DataGridViewRow row in datagrid.SelectedRows)
	{
		// Only the count of this result is used by createListComboSelectOption.
		list.Add(row.Cells["Before"].Value?.ToString()+separator+row.Cells["After"].Value?.ToString());
	}
	return list.ToArray();
}


/// <summary>
/// выделяет все элементы listbox
/// </summary>
/// <param name="listbox"></param>
/// <param name="mode"></param>
private void setSelectedItems(ListBox listbox, bool mode)
{
	// Selects every item one at a time, so the list box raises its selection event once per item.
	for(int i=0;i<listbox.Items.Count;i++) listbox.SetSelected (i,mode );
}

private void setSelectedItems(DataGridView datagrid, bool mode)
{
	for(int i=0;i<datagrid.Rows.Count;i++) datagrid.Rows[i].Selected =mode;
}

/// <summary>
/// выделяет элементы listbox
/// </summary>
/// <param name="listbox"></param>
/// <param name="mode"></param>
private void setSelectedItems1(ListBox listbox, bool mode)
{
	int n=-1;
	List<int> indeses=new List<int>();
	foreach(object obj in listbox.SelectedItems)
	{
		n=listbox.FindString(obj.ToString () );
		if(n>-1) indeses.Add(n);
	}
	
	for(int i=0;i<indeses.Count;i++) listbox.SetSelected (indeses[i],mode );
}



/// <summary>
/// выделялет  ObjectID выбранных элементов
/// </summary>
/// <param name="listbox"></param>
/// <returns></returns>
private ObjectId[] getSelectedObjectId(ListBox listbox)
{
	List<ObjectId> list=new List<ObjectId >();
	foreach(object obj in listbox.SelectedItems)
	{
		// Every list box item is an ItemDWG because dataDisplay adds nothing else.
		list.Add (((ItemDWG)obj).id );
	}
	return list.ToArray();
}


/// <summary>
/// обратное декодирование
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void buttonBackConverting_Click(object sender, EventArgs e)
{
	dataGridViewOut.Rows.Clear();
	 if(m_ConverterCP==null) return;
		int codePageIn=getCP(comboInCP);//исходная кодовая страница
		int codePageOut=getCP(comboOutCP);//конечная кодовая страница
		
		if((codePageIn==-1) || (codePageOut == -1)||(codePageIn==codePageOut)){return ;};
		
		dataGridViewOut.Rows[0].Selected=true;
}


/// <summary>
/// создает список декодирваний в случае выбора конкретной строки
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void dataGridViewOut_SelectedIndexChanged(object sender, EventArgs e)
{
	
	// Rechecks the mode because the handler stays attached after switching from auto to manual
	// until the next decoding run.
	if(radioButtonAuto.Checked)
	createListComboSelectOption();
	
}

/// <summary>
/// выделяет строку соответствующего индекса в случае   radioButtonAuto.Checked 
/// </summary>
/// <returns></returns>
private int selectIndexDataGrid()
{
	int index=-1;
	ObjectId id;
	if( dataGridViewOut.CurrentRow .Index ==-1)return index;
		ObjectId curId=(ObjectId)dataGridViewOut.CurrentRow.Cells["Id"].Value ;
	for(int i=0;i<dataGridViewOut.Rows.Count;i++)
	{
		id=(ObjectId)dataGridViewOut.Rows[i].Cells["Id"].Value ;
		if(id.Handle.Value==curId.Handle.Value){
			index=i;
			break;
		}
	}
	return index;
}

private void SelectAllOutCPList_Click(object sender, EventArgs e)
{
	Cursor=Cursors.AppStarting ;
	listBoxInString.Enabled=false;
	// Detached so selecting every row does not rebuild the option list once per row. It is
	// reattached only in auto mode when the rows came from auto decoding, matching converting.
	dataGridViewOut.SelectionChanged-=dataGridViewOut_SelectedIndexChanged;
	setSelectedItems(dataGridViewOut,true);
	Refresh();
	if(radioButtonAuto.Checked && m_listConvertingString.Count==dataGridViewOut.Rows.Count) dataGridViewOut.SelectionChanged+=dataGridViewOut_SelectedIndexChanged;
	listBoxInString.Enabled=true; 
	Cursor=Cursors.Default;
}

/// <summary>
/// применить декодирование ко всем элементам
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void buttonApply_Click(object sender, System.EventArgs e)
{
	Cursor=Cursors.AppStarting ;
	// Every grid row is committed, selected or not, each as its id plus the joined before and
	// after text.
	List<ItemDWG> list=getListItem(dataGridViewOut);
	initProgressBar(list.Count);
	foreach(ItemDWG id in list)
	{
		m_ConverterCP.commitDB(id.id , id.name);
		toolStropProgressBar.PerformStep();
	}
	toolStropProgressBar.Value=toolStropProgressBar.Maximum;
	toolStropProgressBar.Visible=false;
	
	// The list is reloaded so it shows the committed text, and clearing the grid then lets
	// enableBtn turn the apply buttons off.
	dataDisplay();
	dataGridViewOut.Rows.Clear();
	enableBtn();
	Refresh();
	Cursor=Cursors.Default; 
}

		private void comboInCP_SelectedIndexChanged(object sender, EventArgs e)
		{
		  selectComboBoxStyle(comboInCP);
		}

		private void comboOutCP_SelectedIndexChanged(object sender, EventArgs e)
		{
		   selectComboBoxStyle(comboOutCP);
		}
		
		/// <summary>
		/// выбор back style in comboBox cmb 
		/// </summary>
		/// <param name="cmb"></param>
private void selectComboBoxStyle(ComboBox cmb)
{
	// Only the last, numberless entry makes the combo editable; any other pick returns it to
	// pick-only mode.
	if(cmb.SelectedIndex==listCPName.Length-1)cmb.DropDownStyle=ComboBoxStyle.DropDown;
	else cmb.DropDownStyle=ComboBoxStyle.DropDownList;
}


/// <summary>
/// применить декодирование к выбранным элементам
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void buttonApplyToSelect_Click(object sender, System.EventArgs e)
{
	Cursor=Cursors.AppStarting ;
	List<ItemDWG> list=getSelectItems(dataGridViewOut);
	// An empty selection shows a hint and returns before anything is committed.
	if(list.Count <1)
	{
		MessageBox.Show(Resources.STR_HELP_SEL_STRING_FOR_DECODING, Resources.STR_MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Information);
		Cursor=Cursors.Default;
		return ;
	}
	initProgressBar(list.Count);
	foreach(ItemDWG id in list)
	{
		m_ConverterCP.commitDB(id.id , id.name);
		toolStropProgressBar.PerformStep();
	}
	toolStropProgressBar.Value=toolStropProgressBar.Maximum;
	toolStropProgressBar.Visible=false;
	
	dataDisplay();
	dataGridViewOut.Rows.Clear();
	enableBtn();
	Refresh();
	Cursor=Cursors.Default; 
}

/// <summary>
/// закрыть
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void buttonClose_Click(object sender, EventArgs e)
{
	// Also runs on Escape, because the designer sets this button as the form's CancelButton.
	m_CodePageDict.Clear();
	m_listConvertingString.Clear();
	Close();
}


/// <summary>
/// создание списка декодировок для выбранной строки
/// </summary>
private void createListComboSelectOption()
{ 
	// Candidates are shown only when exactly one row is selected; with several rows the combo is
	// left empty.
	string[] selectedRows=getSelectItemsString(dataGridViewOut);
			comboBoxOptionSelect.Items.Clear();
  
	if(selectedRows.Length==1)
		{
		// The current row's index picks its candidate list, which holds only while rows keep the
		// order they had in converting.
		int indProcCurRow=dataGridViewOut.CurrentRow.Index;
		foreach(ConvertingString conv in m_listConvertingString[indProcCurRow])
		       comboBoxOptionSelect.Items.Add (conv.ConvStr );
	}
			// Setting SelectedIndex raises comboBoxOptionSelect_SelectedIndexChanged, which writes
			// the matched candidate into the row's After cell.
			if (comboBoxOptionSelect.Items.Count >0)
				comboBoxOptionSelect.SelectedIndex = getIndex();
}

/// <summary>
/// возвращает индекс значения текущей строки
/// </summary>
/// <returns></returns>
private int getIndex()
{
	DataGridViewRow drow=dataGridViewOut.CurrentRow;
	// The row is joined with the separator and the converter derives the lookup text from it;
	// FindString then returns the first item starting with that text, or -1.
	string str=drow.Cells["Before"].Value?.ToString() +separator+drow.Cells["After"].Value?.ToString() ;
  	 int index=dataGridViewOut.CurrentRow.Index;
	 str=m_ConverterCP.getNewString(str,separator);
	 return comboBoxOptionSelect.FindString(str);
}

private void radioButtonManually_CheckedChanged(object sender, System.EventArgs e)
{
	// Code page choices are editable only in manual mode, though converting still reads them in
	// auto mode.
	if(radioButtonManually.Checked)
	{
	comboInCP.Enabled=true;
	comboOutCP.Enabled=true;
	}
	else
				{
	comboInCP.Enabled=false;
	comboOutCP.Enabled=false;
}
	
	comboBoxOptionSelectEnabled();
}

/// <summary>
/// выбор варианта декодирования
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void comboBoxOptionSelect_SelectedIndexChanged(object sender, System.EventArgs e)
{
 	// Detached so selecting the row below does not rebuild this combo's items while its own change
 	// event is running.
 	dataGridViewOut.SelectionChanged-=dataGridViewOut_SelectedIndexChanged;
	int index=dataGridViewOut.CurrentRow.Index;
	 string str=comboBoxOptionSelect.SelectedItem.ToString();  
	// The chosen candidate replaces the After cell, so a later Apply commits this text for the
	// row.
	dataGridViewOut.Rows[index].Cells["After"].Value=str;
	dataGridViewOut.Rows[index].Selected=true;
	dataGridViewOut.SelectionChanged+=dataGridViewOut_SelectedIndexChanged;
	toolTip1.SetToolTip(comboBoxOptionSelect, comboBoxOptionSelect.Items[comboBoxOptionSelect.SelectedIndex].ToString());
}

private void listBoxInString_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{
	// The hint is shown only when there is something to select.
	if(listBoxInString.Items.Count<1)return ;  
	toolStripStatusLabel1.Text =Resources.STR_HELP_SEL_STRING_FOR_DECODING;
	toolStripStatusLabel1.Visible=true;
}

private void listBoxInString_MouseLeave(object sender, System.EventArgs e)
{
	toolStripStatusLabel1.Visible=false;
}

private void comboTable_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{

	toolStripStatusLabel1.Text ="";
	toolStripStatusLabel1.Visible=true;
}

private void comboTable_MouseLeave(object sender, System.EventArgs e)
{
	toolStripStatusLabel1.Visible=false;
}

private void radioButtonManually_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{
	toolStripStatusLabel1.Text = "";
	toolStripStatusLabel1.Visible=true;
}

private void radioButtonManually_MouseLeave(object sender, System.EventArgs e)
{
	toolStripStatusLabel1.Visible=false;
}

private void radioButtonAuto_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{
	toolStripStatusLabel1.Text = "";
	toolStripStatusLabel1.Visible=true;
}

private void radioButtonAuto_MouseLeave(object sender, System.EventArgs e)
{
	toolStripStatusLabel1.Visible=false;
}

private void comboBoxOptionSelect_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
{
	// A disabled combo gets a hint about which mode enables it; an enabled one gets a hint about
	// the options.
	if(!comboBoxOptionSelect.Enabled)
		toolStripStatusLabel1.Text = Resources.STR_HELP_AVAILABLE_MODE;
	else toolStripStatusLabel1.Text = Resources.STR_HELP_DECODING_OPTIONS;
		
	toolStripStatusLabel1.Visible=true;
}

private void comboBoxOptionSelect_MouseLeave(object sender, System.EventArgs e)
{
	toolStripStatusLabel1.Visible=false;
}

private void comboBoxOptionSelect_DropDownClosed(object sender, System.EventArgs e)
{
		toolStripStatusLabel1.Visible=false;
}


private void comboTable_DropDownClosed(object sender, System.EventArgs e)
{
	toolStripStatusLabel1.Visible=false;
}

private void ViewConverterDWGCPForm_Load(object sender, System.EventArgs e)
{
 }

private void button1_Click(object sender, System.EventArgs e)
{
	// The help path is relative, so it is resolved against the process's current directory.
	Help.ShowHelp(null, "help\\ncad.chm", HelpNavigator.Topic, "html/IDH_TextDecoder.htm");
}

private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
{

}

private void listBoxInString_SelectedIndexChanged(object sender, EventArgs e)
{

}

private void radioButtonAuto_CheckedChanged(object sender, EventArgs e)
{

}

protected override void Dispose(bool disposing)
{
	// The container holds the tooltip created with it in InitializeComponent, so disposing it
	// disposes that too.
	if(disposing && components!=null)
	{
		components.Dispose();
	}
	base.Dispose(disposing);
}

/// <summary>
/// The grid's SelectionChanged is not wired here; converting and the other handlers attach and
/// detach it in code, and loadResString overwrites the fixed texts set below.
/// </summary>
private void InitializeComponent()
{
	components=new System.ComponentModel.Container();
	comboTable=new System.Windows.Forms.ComboBox();
	listBoxInString=new System.Windows.Forms.ListBox();
	groupBoxInputData=new System.Windows.Forms.GroupBox();
	groupBoxModeDecoding=new System.Windows.Forms.GroupBox();
	radioButtonAuto=new System.Windows.Forms.RadioButton();
	radioButtonManually=new System.Windows.Forms.RadioButton();
	groupBoxOutCp=new System.Windows.Forms.GroupBox();
	comboOutCP=new System.Windows.Forms.ComboBox();
	groupBoxInCp=new System.Windows.Forms.GroupBox();
	comboInCP=new System.Windows.Forms.ComboBox();
	buttonConverting=new System.Windows.Forms.Button();
	buttonSelectAll=new System.Windows.Forms.Button();
	buttonApplyToSelect=new System.Windows.Forms.Button();
	buttonApply=new System.Windows.Forms.Button();
	buttonSelectAllOutCPList=new System.Windows.Forms.Button();
	groupBox2=new System.Windows.Forms.GroupBox();
	groupOutput=new System.Windows.Forms.GroupBox();
	dataGridViewOut=new System.Windows.Forms.DataGridView();
	comboBoxOptionSelect=new System.Windows.Forms.ComboBox();
	buttonClose=new System.Windows.Forms.Button();
	statusStrip1=new System.Windows.Forms.StatusStrip();
	toolStropProgressBar=new System.Windows.Forms.ToolStripProgressBar();
	toolStripStatusLabel1=new System.Windows.Forms.ToolStripStatusLabel();
	toolTip1=new System.Windows.Forms.ToolTip(components);
	buttonHelp=new System.Windows.Forms.Button();
	backgroundWorker1=new System.ComponentModel.BackgroundWorker();
	Before=new System.Windows.Forms.DataGridViewTextBoxColumn();
	After=new System.Windows.Forms.DataGridViewTextBoxColumn();
	Id=new System.Windows.Forms.DataGridViewTextBoxColumn();
	groupBoxInputData.SuspendLayout();
	groupBoxModeDecoding.SuspendLayout();
	groupBoxOutCp.SuspendLayout();
	groupBoxInCp.SuspendLayout();
	groupBox2.SuspendLayout();
	groupOutput.SuspendLayout();
	((System.ComponentModel.ISupportInitialize)dataGridViewOut).BeginInit();
	statusStrip1.SuspendLayout();
	SuspendLayout();
	// 
	// comboTable
	// 
	comboTable.DropDownStyle=ComboBoxStyle.DropDownList;
	comboTable.FormattingEnabled=true;
	comboTable.Location=new Point(16, 6);
	comboTable.Margin=new Padding(4, 5, 4, 5);
	comboTable.Name="comboTable";
	comboTable.Size=new Size(564, 28);
	comboTable.TabIndex=0;
	comboTable.SelectedIndexChanged+=comboTable_SelectedIndexChanged_1;
	comboTable.DropDownClosed+=comboTable_DropDownClosed;
	comboTable.MouseLeave+=comboTable_MouseLeave;
	comboTable.MouseMove+=comboTable_MouseMove;
	// 
	// listBoxInString
	// 
	listBoxInString.FormattingEnabled=true;
	listBoxInString.HorizontalScrollbar=true;
	listBoxInString.ItemHeight=20;
	listBoxInString.Location=new Point(8, 77);
	listBoxInString.Margin=new Padding(4, 5, 4, 5);
	listBoxInString.Name="listBoxInString";
	listBoxInString.SelectionMode=SelectionMode.MultiExtended;
	listBoxInString.Size=new Size(556, 204);
	listBoxInString.TabIndex=1;
	listBoxInString.SelectedIndexChanged+=listBoxInString_SelectedIndexChanged;
	listBoxInString.MouseLeave+=listBoxInString_MouseLeave;
	listBoxInString.MouseMove+=listBoxInString_MouseMove;
	// 
	// groupBoxInputData
	// 
	groupBoxInputData.Controls.Add(groupBoxModeDecoding);
	groupBoxInputData.Controls.Add(groupBoxOutCp);
	groupBoxInputData.Controls.Add(groupBoxInCp);
	groupBoxInputData.Controls.Add(buttonConverting);
	groupBoxInputData.Location=new Point(17, 362);
	groupBoxInputData.Margin=new Padding(4, 5, 4, 5);
	groupBoxInputData.Name="groupBoxInputData";
	groupBoxInputData.Padding=new Padding(4, 5, 4, 5);
	groupBoxInputData.Size=new Size(572, 231);
	groupBoxInputData.TabIndex=3;
	groupBoxInputData.TabStop=false;
	groupBoxInputData.Text="Декодирование";
	// 
	// groupBoxModeDecoding
	// 
	groupBoxModeDecoding.Controls.Add(radioButtonAuto);
	groupBoxModeDecoding.Controls.Add(radioButtonManually);
	groupBoxModeDecoding.Location=new Point(325, 29);
	groupBoxModeDecoding.Margin=new Padding(4, 5, 4, 5);
	groupBoxModeDecoding.Name="groupBoxModeDecoding";
	groupBoxModeDecoding.Padding=new Padding(4, 5, 4, 5);
	groupBoxModeDecoding.Size=new Size(239, 149);
	groupBoxModeDecoding.TabIndex=8;
	groupBoxModeDecoding.TabStop=false;
	groupBoxModeDecoding.Text="Режим декодирвания";
	// 
	// radioButtonAuto
	// 
	radioButtonAuto.AutoSize=true;
	radioButtonAuto.Location=new Point(8, 108);
	radioButtonAuto.Margin=new Padding(4, 5, 4, 5);
	radioButtonAuto.Name="radioButtonAuto";
	radioButtonAuto.Size=new Size(116, 24);
	radioButtonAuto.TabIndex=1;
	radioButtonAuto.TabStop=true;
	radioButtonAuto.Text="Автоподбор";
	radioButtonAuto.UseVisualStyleBackColor=true;
	radioButtonAuto.CheckedChanged+=radioButtonAuto_CheckedChanged;
	radioButtonAuto.MouseLeave+=radioButtonAuto_MouseLeave;
	radioButtonAuto.MouseMove+=radioButtonAuto_MouseMove;
	// 
	// radioButtonManually
	// 
	radioButtonManually.AutoSize=true;
	radioButtonManually.Location=new Point(8, 34);
	radioButtonManually.Margin=new Padding(4, 5, 4, 5);
	radioButtonManually.Name="radioButtonManually";
	radioButtonManually.Size=new Size(91, 24);
	radioButtonManually.TabIndex=0;
	radioButtonManually.TabStop=true;
	radioButtonManually.Text="Вручную";
	radioButtonManually.UseVisualStyleBackColor=true;
	radioButtonManually.CheckedChanged+=radioButtonManually_CheckedChanged;
	radioButtonManually.MouseLeave+=radioButtonManually_MouseLeave;
	radioButtonManually.MouseMove+=radioButtonManually_MouseMove;
	// 
	// groupBoxOutCp
	// 
	groupBoxOutCp.Controls.Add(comboOutCP);
	groupBoxOutCp.Location=new Point(9, 109);
	groupBoxOutCp.Margin=new Padding(4, 5, 4, 5);
	groupBoxOutCp.Name="groupBoxOutCp";
	groupBoxOutCp.Padding=new Padding(4, 5, 4, 5);
	groupBoxOutCp.Size=new Size(293, 69);
	groupBoxOutCp.TabIndex=5;
	groupBoxOutCp.TabStop=false;
	groupBoxOutCp.Text="Конечная кодировка";
	// 
	// comboOutCP
	// 
	comboOutCP.DropDownStyle=ComboBoxStyle.DropDownList;
	comboOutCP.FormattingEnabled=true;
	comboOutCP.Location=new Point(8, 28);
	comboOutCP.Margin=new Padding(4, 5, 4, 5);
	comboOutCP.Name="comboOutCP";
	comboOutCP.Size=new Size(276, 28);
	comboOutCP.TabIndex=1;
	comboOutCP.SelectedIndexChanged+=comboOutCP_SelectedIndexChanged;
	// 
	// groupBoxInCp
	// 
	groupBoxInCp.Controls.Add(comboInCP);
	groupBoxInCp.Location=new Point(9, 29);
	groupBoxInCp.Margin=new Padding(4, 5, 4, 5);
	groupBoxInCp.Name="groupBoxInCp";
	groupBoxInCp.Padding=new Padding(4, 5, 4, 5);
	groupBoxInCp.Size=new Size(293, 69);
	groupBoxInCp.TabIndex=4;
	groupBoxInCp.TabStop=false;
	groupBoxInCp.Text="Исходная кодировка";
	// 
	// comboInCP
	// 
	comboInCP.DropDownStyle=ComboBoxStyle.DropDownList;
	comboInCP.FormattingEnabled=true;
	comboInCP.Location=new Point(8, 28);
	comboInCP.Margin=new Padding(4, 5, 4, 5);
	comboInCP.Name="comboInCP";
	comboInCP.Size=new Size(276, 28);
	comboInCP.TabIndex=1;
	comboInCP.SelectedIndexChanged+=comboInCP_SelectedIndexChanged;
	// 
	// buttonConverting
	// 
	buttonConverting.Location=new Point(8, 186);
	buttonConverting.Margin=new Padding(4, 5, 4, 5);
	buttonConverting.Name="buttonConverting";
	buttonConverting.Size=new Size(133, 35);
	buttonConverting.TabIndex=6;
	buttonConverting.Text="Декодировать";
	buttonConverting.UseVisualStyleBackColor=true;
	buttonConverting.Click+=buttonConverting_Click;
	// 
	// buttonSelectAll
	// 
	buttonSelectAll.Location=new Point(8, 29);
	buttonSelectAll.Margin=new Padding(4, 5, 4, 5);
	buttonSelectAll.Name="buttonSelectAll";
	buttonSelectAll.Size=new Size(133, 35);
	buttonSelectAll.TabIndex=8;
	buttonSelectAll.Text="Выбрать все";
	buttonSelectAll.UseVisualStyleBackColor=true;
	buttonSelectAll.Click+=buttonSelectAll_Click;
	// 
	// buttonApplyToSelect
	// 
	buttonApplyToSelect.Location=new Point(140, 903);
	buttonApplyToSelect.Margin=new Padding(4, 5, 4, 5);
	buttonApplyToSelect.Name="buttonApplyToSelect";
	buttonApplyToSelect.Size=new Size(200, 35);
	buttonApplyToSelect.TabIndex=11;
	buttonApplyToSelect.Text="Применить к &выбранным";
	buttonApplyToSelect.UseVisualStyleBackColor=true;
	buttonApplyToSelect.Click+=buttonApplyToSelect_Click;
	// 
	// buttonApply
	// 
	buttonApply.Location=new Point(16, 903);
	buttonApply.Margin=new Padding(4, 5, 4, 5);
	buttonApply.Name="buttonApply";
	buttonApply.Size=new Size(116, 35);
	buttonApply.TabIndex=10;
	buttonApply.Text="&Применить";
	buttonApply.UseVisualStyleBackColor=true;
	buttonApply.Click+=buttonApply_Click;
	// 
	// buttonSelectAllOutCPList
	// 
	buttonSelectAllOutCPList.Location=new Point(8, 32);
	buttonSelectAllOutCPList.Margin=new Padding(4, 5, 4, 5);
	buttonSelectAllOutCPList.Name="buttonSelectAllOutCPList";
	buttonSelectAllOutCPList.Size=new Size(133, 35);
	buttonSelectAllOutCPList.TabIndex=9;
	buttonSelectAllOutCPList.Text="Выбрать все";
	buttonSelectAllOutCPList.UseVisualStyleBackColor=true;
	buttonSelectAllOutCPList.Click+=SelectAllOutCPList_Click;
	// 
	// groupBox2
	// 
	groupBox2.Controls.Add(listBoxInString);
	groupBox2.Controls.Add(buttonSelectAll);
	groupBox2.Location=new Point(16, 48);
	groupBox2.Margin=new Padding(4, 5, 4, 5);
	groupBox2.Name="groupBox2";
	groupBox2.Padding=new Padding(4, 5, 4, 5);
	groupBox2.Size=new Size(572, 304);
	groupBox2.TabIndex=12;
	groupBox2.TabStop=false;
	// 
	// groupOutput
	// 
	groupOutput.Controls.Add(dataGridViewOut);
	groupOutput.Controls.Add(comboBoxOptionSelect);
	groupOutput.Controls.Add(buttonSelectAllOutCPList);
	groupOutput.Location=new Point(17, 603);
	groupOutput.Margin=new Padding(4, 5, 4, 5);
	groupOutput.Name="groupOutput";
	groupOutput.Padding=new Padding(4, 5, 4, 5);
	groupOutput.Size=new Size(572, 290);
	groupOutput.TabIndex=13;
	groupOutput.TabStop=false;
	groupOutput.Text="Результат декодирования";
	// 
	// dataGridViewOut
	// 
	dataGridViewOut.AllowUserToAddRows=false;
	dataGridViewOut.AllowUserToDeleteRows=false;
	dataGridViewOut.AllowUserToResizeColumns=false;
	dataGridViewOut.AllowUserToResizeRows=false;
	dataGridViewOut.AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.Fill;
	dataGridViewOut.BackgroundColor=SystemColors.ButtonHighlight;
	dataGridViewOut.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize;
	dataGridViewOut.Columns.AddRange(new DataGridViewColumn[]{Before, After, Id});
	dataGridViewOut.Location=new Point(9, 77);
	dataGridViewOut.Name="dataGridViewOut";
	dataGridViewOut.ReadOnly=true;
	dataGridViewOut.RowHeadersWidth=4;
	dataGridViewOut.RowTemplate.Height=24;
	dataGridViewOut.SelectionMode=DataGridViewSelectionMode.FullRowSelect;
	dataGridViewOut.Size=new Size(500, 200);
	dataGridViewOut.TabIndex=11;
	dataGridViewOut.CellContentClick+=dataGridView1_CellContentClick;
	// 
	// comboBoxOptionSelect
	// 
	comboBoxOptionSelect.DropDownStyle=ComboBoxStyle.DropDownList;
	comboBoxOptionSelect.FormattingEnabled=true;
	comboBoxOptionSelect.ImeMode=ImeMode.NoControl;
	comboBoxOptionSelect.Location=new Point(149, 34);
	comboBoxOptionSelect.Margin=new Padding(4, 5, 4, 5);
	comboBoxOptionSelect.Name="comboBoxOptionSelect";
	comboBoxOptionSelect.Size=new Size(360, 28);
	comboBoxOptionSelect.TabIndex=10;
	comboBoxOptionSelect.SelectedIndexChanged+=comboBoxOptionSelect_SelectedIndexChanged;
	comboBoxOptionSelect.DropDownClosed+=comboBoxOptionSelect_DropDownClosed;
	comboBoxOptionSelect.MouseLeave+=comboBoxOptionSelect_MouseLeave;
	comboBoxOptionSelect.MouseMove+=comboBoxOptionSelect_MouseMove;
	// 
	// buttonClose
	// 
	buttonClose.DialogResult=DialogResult.Cancel;
	buttonClose.Location=new Point(465, 903);
	buttonClose.Margin=new Padding(4, 5, 4, 5);
	buttonClose.Name="buttonClose";
	buttonClose.Size=new Size(115, 35);
	buttonClose.TabIndex=12;
	buttonClose.Text="&Закрыть";
	buttonClose.UseVisualStyleBackColor=true;
	buttonClose.Click+=buttonClose_Click;
	// 
	// statusStrip1
	// 
	statusStrip1.ImageScalingSize=new Size(20, 20);
	statusStrip1.Items.AddRange(new ToolStripItem[]{toolStropProgressBar, toolStripStatusLabel1});
	statusStrip1.Location=new Point(0, 943);
	statusStrip1.Name="statusStrip1";
	statusStrip1.Padding=new Padding(1, 0, 19, 0);
	statusStrip1.Size=new Size(602, 22);
	statusStrip1.TabIndex=15;
	statusStrip1.Text="statusStrip1";
	// 
	// toolStropProgressBar
	// 
	toolStropProgressBar.Name="toolStropProgressBar";
	toolStropProgressBar.Size=new Size(627, 22);
	toolStropProgressBar.Visible=false;
	// 
	// toolStripStatusLabel1
	// 
	toolStripStatusLabel1.Name="toolStripStatusLabel1";
	toolStripStatusLabel1.Size=new Size(151, 20);
	toolStripStatusLabel1.Text="toolStripStatusLabel1";
	toolStripStatusLabel1.Visible=false;
	// 
	// buttonHelp
	// 
	buttonHelp.Location=new Point(348, 903);
	buttonHelp.Margin=new Padding(4, 5, 4, 5);
	buttonHelp.Name="buttonHelp";
	buttonHelp.Size=new Size(117, 35);
	buttonHelp.TabIndex=16;
	buttonHelp.Text="&Справка";
	buttonHelp.UseVisualStyleBackColor=true;
	buttonHelp.Click+=button1_Click;
	// 
	// Before
	// 
	Before.HeaderText="До";
	Before.MinimumWidth=6;
	Before.Name="Before";
	Before.ReadOnly=true;
	// 
	// After
	// 
	After.HeaderText="После";
	After.MinimumWidth=6;
	After.Name="After";
	After.ReadOnly=true;
	// 
	// Id
	// 
	Id.HeaderText="Id";
	Id.MinimumWidth=6;
	Id.Name="Id";
	Id.ReadOnly=true;
	Id.Visible=false;
	// 
	// ViewConverterDWGCPForm
	// 
	AutoScaleDimensions=new SizeF(8F, 20F);
	AutoScaleMode=AutoScaleMode.Font;
	CancelButton=buttonClose;
	ClientSize=new Size(602, 965);
	Controls.Add(buttonHelp);
	Controls.Add(statusStrip1);
	Controls.Add(buttonClose);
	Controls.Add(groupOutput);
	Controls.Add(buttonApplyToSelect);
	Controls.Add(buttonApply);
	Controls.Add(groupBox2);
	Controls.Add(comboTable);
	Controls.Add(groupBoxInputData);
	Cursor=Cursors.AppStarting;
	FormBorderStyle=FormBorderStyle.FixedToolWindow;
	Margin=new Padding(4, 5, 4, 5);
	Name="ViewConverterDWGCPForm";
	StartPosition=FormStartPosition.CenterScreen;
	Text="Декодер";
	Load+=ViewConverterDWGCPForm_Load;
	groupBoxInputData.ResumeLayout(false);
	groupBoxModeDecoding.ResumeLayout(false);
	groupBoxModeDecoding.PerformLayout();
	groupBoxOutCp.ResumeLayout(false);
	groupBoxInCp.ResumeLayout(false);
	groupBox2.ResumeLayout(false);
	groupOutput.ResumeLayout(false);
	((System.ComponentModel.ISupportInitialize)dataGridViewOut).EndInit();
	statusStrip1.ResumeLayout(false);
	statusStrip1.PerformLayout();
	ResumeLayout(false);
	PerformLayout();
}
	}
	 
}
