/*
 * Shows two side-by-side tables of the same schematic elements (connector objects, plus equipment
 * objects with no children) and lets the user link rows by dragging from one table onto a row in
 * either table, or remove links through a context menu. On load the scheme manager's link table
 * fills m_mapCustomInfo, m_mapIdLinks and m_mapLinksData, and the traced states go into
 * m_mapLinkStates. Column settings then come from the registry, UpdateAll fills both lists, and
 * the same maps are pushed to the drawing. Every edit changes the shared m_mapIdLinks in place and
 * ends in UpdateAll. Closing with OK writes the table back. Hovering a row highlights its
 * connector on the drawing, and m_idConHighlighted tracks it so that at most one stays
 * highlighted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using McConnection.CustomControl;
using McConnection.Windows;
using Renlelia.GUI.Controls;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.WinForms;
using Microsoft.Win32;
using Pelvira.AplicationServices;

namespace McConnection
{
   public class ConnectorsTableForm : Form
   {
      #region Константы
      /// <summary>
      /// Root element name of the drag payload built by MakeDragTextFromObjects; TestDragText
      /// accepts a drag only when the text starts and ends with this tag, so renaming it changes
      /// what both lists accept as a drop.
      /// </summary>
      public const String m_DragXmlFormat = "McConnectorsTable_DragXml";
      #endregion

      #region Переменные и константы
      /// <summary>
      /// Re-entrancy guard for the column menu's ItemCheck handler: the handler calls
      /// SetItemChecked and SetItemCheckState, which raise ItemCheck again, and those nested calls
      /// must return at once instead of rebuilding the list again.
      /// </summary>
      protected bool m_bLockCheckListOnCheckEvent;
      #endregion

      #region Справочники
      /// <summary>
      /// Object ids whose rows appear in listView1; filled in Load and passed to
      /// UpdateListViewItems and to the column menu, which reads their properties to offer column
      /// names.
      /// </summary>
      protected HashSet<McObjectId> m_Filter1Ids = new HashSet<McObjectId>();
      /// <summary>
      /// Object ids shown in listView2; Load fills it with the same ids as the first set, so either
      /// table can serve as the source or the target of a link.
      /// </summary>
      protected HashSet<McObjectId> m_Filter2Ids = new HashSet<McObjectId>();
      /// <summary>
      /// Net id to custom info; gives each net id its ObjectId and the CustomId number that the
      /// connections column shows for a linked object.
      /// </summary>
      protected Dictionary<UInt32, McNetCustomInfo> m_mapCustomInfo = new Dictionary<uint, McNetCustomInfo>();
      /// <summary>
      /// Net id to the list of net ids it is linked to; drag-drop and the removal menu edit these
      /// lists in place, UpdateAll shows them, and closing with OK writes them back.
      /// </summary>
      protected Dictionary<UInt32, List<UInt32>> m_mapIdLinks = new Dictionary<uint, List<uint>>();
      /// <summary>
      /// Link data keyed by a 64-bit link key; filled by LinkTableRead and handed back to
      /// LinkTableWrite on OK without being changed here.
      /// </summary>
      protected Dictionary<UInt64, McNetLink> m_mapLinksData = new Dictionary<ulong, McNetLink>();
      /// <summary>
      /// Traced state per link, keyed by Main.MakeUInt64 of two net ids; the key depends on order,
      /// so lookups try (from, to) first and then (to, from).
      /// </summary>
      protected Dictionary<UInt64, Boolean> m_mapLinkStates = new Dictionary<ulong, bool>();
      #endregion

      #region Свойства
      /// <summary>
      /// Connector currently highlighted on the drawing, or McObjectId.Null; kept so the old
      /// highlight can be switched off when the hovered row changes or the form closes.
      /// </summary>
      protected McObjectId m_idConHighlighted = McObjectId.Null;
      #endregion

      #region Конструкторы

      /// <summary>
      /// Builds the registry path from the module path and the form's type name, then builds the
      /// controls through McInitializeComponent so that resources follow the application culture.
      /// </summary>
      public ConnectorsTableForm()
      {
         // The form's own type name is the subkey that RealModify receives here; the list settings
         // are also stored under that name by SaveListViewSettings.
         String sRegPath = Main.RegGetModulePath() + "\\" + Main.GetSystemTypeName(this);
         this.m_FormRegSaver = new RealModify(sRegPath, this);
         McInitializeComponent();
      }

      /// <summary>
      /// Created in the constructor from the registry path built for this form.
      /// </summary>
      protected RealModify m_FormRegSaver; 

      #endregion

      #region Обработчики

      /// <summary>
      /// Order matters here: the image list must exist before InitListView assigns it, the maps
      /// must be read before UpdateAll builds rows, and saved column settings must be loaded before
      /// UpdateAll, because rows get one sub-item per existing column.
      /// </summary>
      private void ConnectorsTableForm_Load(object sender, EventArgs e)
      {
         // One image list is shared by the three toolbars and both lists; FormClosed detaches it
         // from the toolbars.
         m_CommonImageList = McContext.GetImageList(true);
         this.Icon = McContext.MainIcon;

         toolStripHelp.ImageList = m_CommonImageList;
         // Image indexes are positions in the shared image list; both filter toolbars use the same
         // three icons.
         toolStripButtonHelp.ImageIndex = 0;

         toolStripFilter1.ImageList = m_CommonImageList;
         toolStripFilter1ButtonFilter.ImageIndex = 288;
         toolStripFilter1ButtonColums.ImageIndex = 343;
         toolStripFilter1ButtonRemoveLinks.ImageIndex = 18;

         toolStripFilter2.ImageList = m_CommonImageList;
         toolStripFilter2ButtonFilter.ImageIndex = 288;
         toolStripFilter2ButtonColums.ImageIndex = 343;
         toolStripFilter2ButtonRemoveLinks.ImageIndex = 18;

         // The sets are cleared so that a reload starts empty; if the manager is not ready they
         // stay empty and the lists show only column headers.
         m_Filter1Ids.Clear();
         m_Filter2Ids.Clear();

         int iSave1Columns = 0;
         int iSave2Columns = 0;

         // All data loading depends on the physical manager being ready; otherwise every map keeps
         // its initial empty state.
         if (Main.NetSwitcher.ActiveManager.MgrPhys.IsReady())
         {
            // LinkTableRead fills the three maps by ref; if it returns false, no rows are added,
            // but the traced states below are still loaded.
            if (Main.NetSwitcher.ActiveManager.MgrScheme.LinkTableRead(ref m_mapCustomInfo, ref m_mapIdLinks, ref m_mapLinksData))
            {
               //Обновить список ключей для поиска элементов схемы
               foreach (var item in m_mapCustomInfo)
               {
                  // Entries whose ObjectId cannot be opened as McDynPropObject2 get no row.
                  McDynPropObject2 dpmObj = item.Value.ObjectId.GetObject() as McDynPropObject2;
                  if (dpmObj == null)
                     continue;

                  // Only connector objects, and equipment objects with no child entities, become
                  // rows; equipment with children is left out.
                  if (dpmObj is McConnectorObj2 || (dpmObj is McEquipmentObj2 && dpmObj.DbEntity.ChildrenIds.Count == 0))
                  {
                     m_Filter1Ids.Add(item.Value.ObjectId);
                     m_Filter2Ids.Add(item.Value.ObjectId);
                  }
               }
            }

            //Попробуем загрузить режимы трассировки линий связи объектов
            McDocument doc = McDocumentsManager.GetActiveDoc();
            // Traced states come from the schematic links object of the active document; if there
            // is none, or it returns null, the empty initial map stays and every link draws as not
            // traced.
            McSchematicLinksObj2 lnksObj = Main.NetSwitcher.ActiveManager.MgrProject.GetSchematicLinksObject(doc);
            if (lnksObj != null)
            {
               Dictionary<UInt64, Boolean> mapLinkStates = lnksObj.GetTracedStates();
               if (mapLinkStates != null)
                  m_mapLinkStates = mapLinkStates;
            }
         }

         //Инициализировать списки
         InitListView(listView1);
         // Each list starts unfiltered with the four default columns: number, template, equipment
         // and connections.
         InitListView(listView2);

         //Прочитать параметры списка
         iSave1Columns = LoadListViewSettings(listView1, 1);
         // A return of 0 means nothing was stored for that list index (1 or 2), which later
         // triggers automatic column sizing.
         iSave2Columns = LoadListViewSettings(listView2, 2);

         //Добавить значения
         UpdateAll();

         // Widths are measured from item text, so sizing has to run after UpdateAll has filled the
         // rows.
         if (iSave1Columns == 0)
            //Настроить колонки по контенту
            SetListViewColumnWidthByContent(listView1, null);

         if (iSave2Columns == 0)
            //Настроить колонки по контенту
            SetListViewColumnWidthByContent(listView2, null);

         // Loaded settings may have switched filtering on; the toolbar button's checked state is
         // synced to it and the filter is re-applied to the freshly added rows.
         if (listView1.Filtered)
         {
            this.toolStripFilter1ButtonFilter.Checked = true;
            listView1.FilterUpdate();
         }

         if (listView2.Filtered)
         {
            this.toolStripFilter2ButtonFilter.Checked = true;
            listView2.FilterUpdate();
         }
      }

      /// <summary>
      /// Refreshes both tables from the current maps and then redraws the connections on the
      /// drawing from the same maps, so the tables and the drawing agree; it is called after every
      /// link change.
      /// </summary>
      protected void UpdateAll()
      {
         // BeginUpdate/EndUpdate around both refreshes suppresses repainting while sub-items are
         // rebuilt.
         listView1.BeginUpdate();
         listView2.BeginUpdate();
         UpdateListViewItems(listView1, m_Filter1Ids);
         UpdateListViewItems(listView2, m_Filter2Ids);
         listView1.EndUpdate();
         listView2.EndUpdate();

         //Обновить связи на чертеже
         Main.NetSwitcher.ActiveManager.MgrPhys.UpdateDrawingConnections(m_mapCustomInfo, m_mapIdLinks);
      }

      /// <summary>
      /// Prepares a list: shared icons, no filter or shading, the owner-draw hook for the
      /// connections column, and the default columns. The number and connections columns must stay
      /// first and last, because UpdateListViewItems strips exactly those two.
      /// </summary>
      protected void InitListView(ListViewFiltered listView)
      {
         if (listView == null)
            return;

         listView.SmallImageList = m_CommonImageList;

         listView.Filtered = false;
         listView.Shaded = false;

         listView.SampleDrawSubItem += ListView_DrawSubItem;

         List<String> listNames = new List<String>();
         listNames.Add(McConnection.Properties.Resources.IDS_NUMBER);
         listNames.Add(McConnection.Properties.Resources.IDS_TEMPLATE);
         listNames.Add(McConnection.Properties.Resources.IDS_EQUIPMENT);
         listNames.Add(McConnection.Properties.Resources.IDS_CONNECTIONS);
         // Passing null for the old names makes UpdateListViewColumns add every name as a new
         // column.
         UpdateListViewColumns(listView, listNames, null);
      }

      /// <summary>
      /// Paints only the last (connections) column by hand: it fills the background, then draws
      /// each linked object's number one by one, traced links in Main.ColorLinkGood and the rest in
      /// the row's text color. Every other column keeps default drawing. Exceptions are logged and
      /// not rethrown, so a paint error does not stop the list from painting.
      /// </summary>
      protected void ListView_DrawSubItem(Object sender, DrawListViewSubItemEventArgs e)
      {
         try
         {
            ListViewFiltered lvFiltered = sender as ListViewFiltered;
            if (lvFiltered == null || e == null)
               return;

            e.DrawDefault = true;

            //Заголовок контруется произвольно и нужно чтоб
            //столбец значений по умолчанию был прозрачный,
            //но ListView не позволяет сделать столбец рисовать поверх
            if (e.ColumnIndex != lvFiltered.Columns.Count - 1)
               return;
            // Only rows built by UpdateLVItem carry the link lists used below; other rows keep
            // default drawing.
            if (!(e.Item is ListViewItemExTag))
               return;

            //Раскрасить строку как нее выделенную
            Brush brushItemBack = null;
            // Background rule: selected and focused uses Highlight, selected without focus uses
            // Control, and unselected uses the sub-item's own BackColor.
            if (e.Item.Selected)
            {
               if (lvFiltered.Focused)
               {
                  //Если фокус есть выделенные строки рисуем уже синим
                  brushItemBack = SystemBrushes.Highlight;
               }
               else
               {
                  brushItemBack = SystemBrushes.Control;
               }
            }
            else
            {
               brushItemBack = new SolidBrush(e.SubItem.BackColor);
            }
            e.Graphics.FillRectangle(brushItemBack, e.Bounds);
            // System brushes are shared and must not be disposed, so only the SolidBrush created
            // for an unselected row is released.
            if (!e.Item.Selected)
               brushItemBack.Dispose();


            //Установить цвета текста Для выделенной строки
            Brush brushItemFore = null;

            if (e.Item.Selected)
            {
               if (lvFiltered.Focused)
                  brushItemFore = SystemBrushes.HighlightText;
               else
                  brushItemFore = SystemBrushes.ControlText;
            }
            else
            {
               brushItemFore = new SolidBrush(e.SubItem.ForeColor);
            }

            //Получить размеры строки
            TextMetric textMetrics;

            // GetTextMetrics needs a raw HDC; it must be released before the Graphics object is
            // used for drawing again.
            IntPtr hdc = e.Graphics.GetHdc();
            GetTextMetrics(hdc, out textMetrics);
            e.Graphics.ReleaseHdc(hdc);

            // Text starts one average character width in from the cell's left edge and is offset
            // down by the font descent.
            int x = e.Bounds.Left + textMetrics.tmAveCharWidth;
            int y = e.Bounds.Top + textMetrics.tmDescent;

            ListViewItemExTag itemLVE = e.Item as ListViewItemExTag;
            // A row with no links shows a single underscore as a placeholder.
            if (itemLVE.IdsNetTo.Count == 0)
            {
               e.Graphics.DrawString("_", e.SubItem.Font, brushItemFore, x, y);
            }
            else
            {
               Brush brushLast = new SolidBrush(Main.ColorLinkGood);
               for (int i = 0; i < itemLVE.IdsNetTo.Count; i++)
               {
                  UInt32 idNetTo = itemLVE.IdsNetTo[i];
                  UInt32 idCustomTo = itemLVE.IdsCustomTo[i];

                  //Получить режим трассировки для данного объекта
                  UInt64 objLnk = Main.MakeUInt64(itemLVE.NetIdFrom, idNetTo);
                  Boolean bTraced = false;
                  if (!m_mapLinkStates.TryGetValue(objLnk, out bTraced))
                  {
                     UInt64 relLnk = Main.MakeUInt64(idNetTo, itemLVE.NetIdFrom);
                     m_mapLinkStates.TryGetValue(relLnk, out bTraced);
                  }

                  Brush brushNext = bTraced ? brushLast : brushItemFore;

                  String sNext = idCustomTo.ToString(McContext.GetCulture());
                  // The clip rectangle narrows as x advances, always ending one average character
                  // before the cell's right edge, so long lists are cut off at the cell border.
                  e.Graphics.DrawString(sNext, e.SubItem.Font, brushNext, new RectangleF(x, y, e.Bounds.Left + e.Bounds.Width - x - textMetrics.tmAveCharWidth, e.Bounds.Height));

                  // Each number advances x by its length plus two average character widths; for
                  // example "12" moves 4 widths, which leaves a gap between numbers.
                  x += textMetrics.tmAveCharWidth * (sNext.Length + 2);
               }
               brushLast.Dispose();
            }
            if (!e.Item.Selected)
               brushItemFore.Dispose();

            // Turning default drawing off after custom painting keeps the framework from drawing
            // the empty sub-item text on top.
            e.DrawDefault = false;
         }
         catch (Exception ex)
         {
            McContext.DebugOutputMessage(ex);
         }
      }

      /// <summary>
      /// Shows a drop-down at ptMenu for choosing the middle columns. Number and connections are
      /// fixed, disabled entries above and below a sorted checklist made from all property display
      /// names of the objects in ids, plus the Equipment column. Each check change rebuilds that
      /// list's columns and rows at once. Returns false only for null arguments.
      /// </summary>
      protected bool AskListColumnNames(ListViewFiltered listView, HashSet<McObjectId> ids, Point ptMenu)
      {
         if (listView == null || ids == null)
            return false;

         //Получить объекты для анализа
         List<McDynPropObject2> listDataObjs = new List<McDynPropObject2>();
         foreach (var id in ids)
         {
            McDynPropObject2 dpmItem = id.GetObject() as McDynPropObject2;
            if (dpmItem != null)
               listDataObjs.Add(dpmItem);
         }

         //Определить имена полей для выбора
         HashSet<String> setExCols = new HashSet<string>();
         foreach (ColumnHeader item in listView.Columns)
            setExCols.Add(item.Text);

         var sNumberColumn = McConnection.Properties.Resources.IDS_NUMBER;
         setExCols.Remove(sNumberColumn);

         //Дополнительные меню
         ToolStripCheckedListBox menuExCol1 = new ToolStripCheckedListBox(-1);
         menuExCol1.AddItem(sNumberColumn, true);
         menuExCol1.Enabled = false;
         menuExCol1.ForeColor = Color.FromKnownColor(KnownColor.GrayText);

         var sConnectionsColumn = McConnection.Properties.Resources.IDS_CONNECTIONS;
         setExCols.Remove(sConnectionsColumn);

         ToolStripCheckedListBox menuExCol3 = new ToolStripCheckedListBox(-1);
         menuExCol3.AddItem(sConnectionsColumn, true);
         menuExCol3.Enabled = false;
         menuExCol3.ForeColor = Color.FromKnownColor(KnownColor.GrayText);

         //Определить строку выбора
         HashSet<String> setAll = new HashSet<string>();
         // Union of display names over all objects; the set drops duplicates, and names equal to
         // the fixed columns are skipped so they cannot be unchecked.
         foreach (McDynPropObject2 dpmItem in listDataObjs)
         {
            foreach (var prop in dpmItem.GetProperties())
            {
               if (prop.DisplayName == sNumberColumn || prop.DisplayName == sConnectionsColumn)
                  continue;
               setAll.Add(prop.DisplayName);
            }
         }

         // Equipment is not a property of the object itself; UpdateLVItem fills it from the parent
         // entity's Name property.
         setAll.Add(McConnection.Properties.Resources.IDS_EQUIPMENT);

         //Отсортировать имена
         List<String> listAll = new List<string>();
         foreach (String item in setAll)
            listAll.Add(item);
         listAll.Sort();
         
         //Добавить возможность снимать и ставить все значения
         Rectangle rcWindowSize = Screen.PrimaryScreen.Bounds;
         // This checklist gets half the primary screen height as its constructor argument, while
         // the two fixed entries get -1.
         ToolStripCheckedListBox listColumnVarNames = new ToolStripCheckedListBox(rcWindowSize.Height / 2);

         //Установить начальные значения
         int iCheckedItemsCount = 0;
         foreach (String item in listAll)
         {
            bool bChecked = setExCols.Contains(item);
            if (bChecked) iCheckedItemsCount++;
            listColumnVarNames.AddItem(item, bChecked);
         }

         listColumnVarNames.ForeColor = Color.FromKnownColor(KnownColor.MenuText);
         String sCheckAll = McConnection.Properties.Resources.IDS_CHECK_ALL;
         // The check-all entry is appended last, so its index is Count - 1 and every smaller index
         // is a column name; the handler's loops rely on this.
         listColumnVarNames.AddItem(sCheckAll, false);
         int idxCheckAll = listColumnVarNames.CheckedListBoxControl.Items.Count - 1;
         // Example: 3 of 5 names checked gives Indeterminate, 0 gives Unchecked, and all 5 gives
         // Checked.
         CheckState stateCheckAll = CheckState.Indeterminate;
         if (iCheckedItemsCount == 0) stateCheckAll = CheckState.Unchecked;
         else if (iCheckedItemsCount == listAll.Count) stateCheckAll = CheckState.Checked;
         listColumnVarNames.CheckedListBoxControl.SetItemCheckState(idxCheckAll, stateCheckAll);

         // ItemCheck fires before the new state is stored, so CheckedIndices read inside the
         // handler still lacks the item being toggled; the block after the loop patches that in by
         // hand.
         listColumnVarNames.ItemCheck += (sender, e) =>
         {
            //EVENT жесткая протеция от зацикливания см. блок try finally
            if (m_bLockCheckListOnCheckEvent == false)
               m_bLockCheckListOnCheckEvent = true;
            else
               return;

            //Проверка на ручной тыркание состояния кнопки общее
            if (e.Index == idxCheckAll)
            {
               //Получить состояние этого объекта
               bool bStarte = e.NewValue == CheckState.Checked;
               //Отпавить всем
               for (int i = 0; i < idxCheckAll; i++)
               {
                  listColumnVarNames.CheckedListBoxControl.SetItemChecked(i, bStarte);
               }
            }
            else
            {
               // Any single toggle marks check-all as Indeterminate, even when it leaves all or
               // none checked.
               listColumnVarNames.CheckedListBoxControl.SetItemCheckState(idxCheckAll,
                  CheckState.Indeterminate);
            }

            //Получить выбор имен полей для вывода списка
            List<int> listChecked = new List<int>();
            foreach (int i in listColumnVarNames.CheckedListBoxControl.CheckedIndices)
               if (i != idxCheckAll)
                  listChecked.Add(i);

            if (e.Index != idxCheckAll)
            {
               //Доступ к списку отмечных элементов наступает после выхода из события
               if (e.NewValue == CheckState.Checked)
               {
                  if (!listChecked.Contains(e.Index))
                     listChecked.Add(e.Index);
                  // Sorting keeps the columns in checklist order; for example, checked {1,4} plus
                  // a newly checked 2 gives {1,2,4}.
                  listChecked.Sort();
               }
               else
               {
                  Int32 idx = listChecked.IndexOf(e.Index);
                  if (-1 < idx)
                     listChecked.RemoveAt(idx);
               }
            }

            //Получить новый список полей для вывода
            List<String> listColNames = new List<String>();

            // The new column list always begins with number and ends with connections, the shape
            // UpdateListViewItems expects.
            listColNames.Add(sNumberColumn);
            for (int i = 0; i < listChecked.Count; i++)
            {
               Int32 idxCheckedItem = listChecked[i];
               object objName = listColumnVarNames.CheckedListBoxControl.Items[idxCheckedItem];
               if (objName is String)
                  listColNames.Add((String)objName);
            }

            listColNames.Add(sConnectionsColumn);

            //Получить список старых полей
            HashSet<String> hsetOldColumns = new HashSet<string>();
            for (int i = 0; i < listView.Columns.Count; i++)
               hsetOldColumns.Add(listView.Columns[i].Text);

            //Отобразить новые данные
            listView.BeginUpdate();
            // The filter is cleared whenever the column set changes; because the list already has
            // rows, UpdateListViewItems then rebuilds their sub-items in place for the new
            // columns.
            listView.FilterClear();
            UpdateListViewColumns(listView, listColNames, hsetOldColumns);
            UpdateListViewItems(listView, ids);
            SetListViewColumnWidthByContent(listView, hsetOldColumns);
            listView.EndUpdate();

            //EVENT жесткая протеция снятие блокировки
            m_bLockCheckListOnCheckEvent = false;
         };

         //Собрать меню
         ToolStripDropDownMenu tsdpmMenu = new ToolStripDropDownMenu();
         tsdpmMenu.Items.Add(menuExCol1);
         tsdpmMenu.Items.Add(new ToolStripSeparator());
         tsdpmMenu.Items.Add(listColumnVarNames);
         tsdpmMenu.Items.Add(new ToolStripSeparator());
         tsdpmMenu.Items.Add(menuExCol3);
         // The menu opens at a screen point, which the column-button handlers compute from the
         // button's bounds.
         tsdpmMenu.Show(ptMenu);

         return true;
      }

      /// <summary>
      /// Sets each column's width to the widest "_" + text + "_" of any row, rounded to the nearest
      /// pixel, skipping columns named in hsetIgnoreColumnNames. The connections column measures
      /// each linked number followed by "_", close to the spacing used when it is drawn. Returns
      /// false when the list has no columns or no Graphics could be made.
      /// </summary>
      protected bool SetListViewColumnWidthByContent(ListViewFiltered listView, HashSet<String> hsetIgnoreColumnNames)
      {
         if (listView == null)
            return false;

         if (listView.Columns.Count == 0)
            return false;

         Graphics gPaint = Graphics.FromHwnd(listView.Handle);
         if (gPaint == null)
            return false;

         for (int iCol = 0; iCol < listView.Columns.Count; iCol++)
         {
            // The column menu passes the titles that existed before so that their user-chosen
            // widths survive.
            if (hsetIgnoreColumnNames != null && hsetIgnoreColumnNames.Contains(listView.Columns[iCol].Text))
               continue;

            //Посмотреть содержимое столбца всех элементов
            Int32 iMaxWidth = 0;
            for (int iItem = 0; iItem < listView.Items.Count; iItem++)
            {
               ListViewItemExTag lvItemEx = listView.Items[iItem] as ListViewItemExTag;

               StringBuilder sbItemText = new StringBuilder();
               sbItemText.Append("_");
               //Обработать последнюю колонку
               if (iCol == listView.Columns.Count - 1)
               {
                  if (lvItemEx.IdsNetTo.Count == 0)
                  {
                     // "_" plus "__" leaves room for the single underscore drawn for a row without
                     // links.
                     sbItemText.Append("__");
                  }
                  else
                  {
                     for (int i = 0; i < lvItemEx.IdsNetTo.Count; i++)
                     {
                        UInt32 idx = lvItemEx.IdsCustomTo[i];
                        sbItemText.Append(idx.ToString(McContext.GetCulture()));
                        sbItemText.Append("_");
                     }
                  }
               }
               else
               {
                  sbItemText.Append(lvItemEx.SubItems[iCol].Text);
                  sbItemText.Append("_");
               }

               SizeF szText = gPaint.MeasureString(sbItemText.ToString(), lvItemEx.SubItems[iCol].Font);
               if (szText.Width > iMaxWidth)
                  iMaxWidth = (int)(szText.Width + 0.5);
            }

            // The first column also shows the selection icon, so 16 pixels are added; with no rows
            // the width stays 0 (16 for the first column), and updateListViewColumnWidth then
            // raises it to 40.
            if (iCol == 0) iMaxWidth += 16;       //Для первого колонка с иконками добавить
            listView.Columns[iCol].Width = iMaxWidth;
         }

         gPaint.Dispose();

         return true;
      }

      /// <summary>
      /// Makes the columns match listNewNames: old columns not in the new list are removed, and
      /// names that are new are inserted at their index (or appended) with an equal share of the
      /// client width. Columns present in both lists are left untouched. Fewer than two names is
      /// rejected, because the first and last columns are fixed.
      /// </summary>
      protected bool UpdateListViewColumns(ListViewFiltered listView, List<String> listNewNames, HashSet<String> hsetOldNames)
      {
         if (listView == null || listNewNames == null)
            return false;

         if (listNewNames.Count < 2)
            return false;

         if (hsetOldNames != null)
         {
            //Удалить лишние колонки
            foreach (String sColumnName in hsetOldNames)
            {
               if (!listNewNames.Contains(sColumnName))
                  listView.Columns.RemoveByKey(sColumnName);
            }
         }

         //Вычислить общее количество видимых колонок
         int iColumnWidth = listView.ClientSize.Width / (listNewNames.Count);

         //Добавить недостающие
         //Отдельно обработать верхний столбец с номером
         for (int i = 0; i < listNewNames.Count; i++)
         {
            String sColumn = listNewNames[i];
            if (hsetOldNames == null || !hsetOldNames.Contains(sColumn))
            {
               ColumnHeader ch = new ColumnHeader();
               ch.Text = ch.Name = sColumn;
               ch.TextAlign = HorizontalAlignment.Left;
               ch.Width = iColumnWidth;

               // Removals run first, so index i in the new list is the position where the column
               // belongs; past the end it is appended.
               if (i < listView.Columns.Count)
                  listView.Columns.Insert(i, ch);
               else
                  listView.Columns.Add(ch);
            }
         }
         return true;
      }

      /// <summary>
      /// Fills or refreshes rows for ids, with one sub-item per middle column. An empty list gets
      /// one row per id whose object opens. A non-empty list only refreshes rows whose Tag is in
      /// ids and never adds or removes rows. Returns false when ids is empty, even though the
      /// refresh still runs.
      /// </summary>
      protected bool UpdateListViewItems(ListViewFiltered listView, HashSet<McObjectId> ids)
      {
         if (listView == null || ids == null)
            return false;

         bool bResult = true;
         if (ids.Count == 0)
            bResult = false;

         //Получить список алиасов полей
         List<String> listColumnNames = new List<String>();
         foreach (ColumnHeader item in listView.Columns)
            listColumnNames.Add(item.Text);

         //Убрать алиасы первого и последнего поля коннекторов
         if (listColumnNames.Count < 2) return false;
         // The first column is the row's own Text (CustomId) and the last is owner-drawn, so only
         // the middle titles are looked up as property names.
         listColumnNames.RemoveAt(0);
         listColumnNames.RemoveAt(listColumnNames.Count - 1);

         if (listView.Items.Count == 0)
         {
            foreach (McObjectId id in ids)
            {
               ListViewItemExTag itemExTagPaint = new ListViewItemExTag();
               // Rows are added only when UpdateLVItem could open the object.
               if (UpdateLVItem(itemExTagPaint, id, listColumnNames))
                  listView.Items.Add(itemExTagPaint);
            }
         }
         else
         {
            foreach (var itemPaint in listView.Items)
            {
               var itemExTagPaint = itemPaint as ListViewItemExTag;
               if (itemExTagPaint.Tag is McObjectId)
               {
                  McObjectId id = (McObjectId)itemExTagPaint.Tag;
                  if (ids.Contains(id))
                     UpdateLVItem(itemExTagPaint, id, listColumnNames);
               }
            }
         }

         // Update repaints the invalidated parts of the list at once rather than waiting for the
         // next paint message.
         listView.Update();
         return bResult;
      }

      /// <summary>
      /// Rebuilds one row from its object. Tag gets the object's ID, which the hover, selection and
      /// drag code later cast back to McObjectId. NetIdFrom keys the link lookups, and Text is the
      /// CustomId. Each column name adds a sub-item, "?" when no value is found. IdsNetTo and
      /// IdsCustomTo are refilled as parallel lists, and a final empty sub-item is the owner-drawn
      /// connections cell.
      /// </summary>
      internal bool UpdateLVItem(ListViewItemExTag itemExTagLV, McObjectId id, List<String> listColumnNames)
      {
         if (itemExTagLV == null || id.IsNull)
            return false;

         McDynPropObject2 dpmObj = id.GetObject() as McDynPropObject2;
         if (dpmObj == null)
            return false;

         //Очистить элемент
         itemExTagLV.SubItems.Clear();

         //Установить уникальные параметры и объект данных
         itemExTagLV.Tag = dpmObj.ID;
         itemExTagLV.NetIdFrom = dpmObj.ObjNetId;

         //Наполнить столбцы значениями из объектов
         itemExTagLV.Text = dpmObj.CustomId.ToString(McContext.GetCulture());

         var sEquipment = McConnection.Properties.Resources.IDS_EQUIPMENT;

         //Наполнить столбцы значениями из объектов
         if (listColumnNames.Count > 0)
         {
            var varProps = dpmObj.GetProperties();
            foreach (String sDisplayName in listColumnNames)
            {
               ListViewItem.ListViewSubItem nextSubItem = new ListViewItem.ListViewSubItem();
               nextSubItem.Text = "?";

               // The Equipment cell shows the parent entity's Name property; it stays "?" when
               // there is no parent, the parent is not McDynPropObject2, or it has no Name
               // property.
               if (sDisplayName == sEquipment)
               {
                  if (!dpmObj.DbEntity.ParentId.IsNull)
                  {
                     McDynPropObject2 dpmEquip = dpmObj.DbEntity.ParentId.GetObject() as McDynPropObject2;
                     if (dpmEquip != null)
                     {
                        McDynamicProperty prop = dpmEquip.GetProperty("Name");
                        if (prop != null)
                        {
                           nextSubItem.Text = Util.ObjectToString(prop.GetValue());
                        }
                     }
                  }
               }
               else
                  foreach (McDynamicProperty prop in varProps)
                  {
                     if (prop.DisplayName == sDisplayName)
                     {
                        object objValue = prop.GetValue();

                        var converter = prop.Converter;
                        if (converter != null)
                           nextSubItem.Text = ListViewFiltered.ConvertToString(objValue, converter);
                        else
                           nextSubItem.Text = Util.ObjectToString(objValue);
                        break;
                     }
                  }

               itemExTagLV.SubItems.Add(nextSubItem);
            }
         }

         //Посмотреть соединения коннектора
         itemExTagLV.IdsNetTo.Clear();
         itemExTagLV.IdsCustomTo.Clear();
         //Определить идентификаторы объекта, которые связаны к данному коннвтрру

         List<UInt32> listLinkedNetIds = null;
         // Both lists use the same index. Example: links [7,9] with 9 absent from m_mapCustomInfo
         // give IdsCustomTo [CustomId of 7, 0], so 0 is drawn for an unknown object.
         if (m_mapIdLinks.TryGetValue(dpmObj.ObjNetId, out listLinkedNetIds))
         {
            itemExTagLV.IdsNetTo.AddRange(listLinkedNetIds);
            //определить номера объектов
            foreach (UInt32 netIdItem in listLinkedNetIds)
            {
               McNetCustomInfo ncInfo = null;
               if (m_mapCustomInfo.TryGetValue(netIdItem, out ncInfo))
                  itemExTagLV.IdsCustomTo.Add(ncInfo.CustomId);
               else
                  itemExTagLV.IdsCustomTo.Add(0);
            }
         }

         //Добавить последнюю колонку
         itemExTagLV.SubItems.Add(new ListViewItem.ListViewSubItem());
         return true;
      }

      #endregion
      #region Обработчики интерфейсных событий
      private void toolStripButtonHelp_Click(object sender, EventArgs e)
      {
         // Opens the help topic registered under this key.
         McContext.CallHelp("MCS_HELP_ENGINEER_NETS_CONNECT_TABLE");
      }

      private void ConnectorsTableForm_HelpRequested(object sender, HelpEventArgs hlpevent)
      {
         // Marking the event handled keeps it from being passed on further; the help button's
         // handler does the rest.
         hlpevent.Handled = true;
         toolStripButtonHelp_Click(null, null);
      }

      /// <summary>
      /// Filtering and shading are toggled together; the button's CheckOnClick keeps its check mark
      /// in step with them.
      /// </summary>
      private void toolStripFilter1ButtonFilter_Click(object sender, EventArgs e)
      {
         listView1.Filtered = !listView1.Filtered;
         listView1.Shaded = !listView1.Shaded;
      }

      private void toolStripFilter2ButtonFilter_Click(object sender, EventArgs e)
      {
         listView2.Filtered = !listView2.Filtered;
         listView2.Shaded = !listView2.Shaded;
      }

      /// <summary>
      /// The column menu opens just below the button, at its bottom-left corner in screen
      /// coordinates.
      /// </summary>
      private void toolStripFilter1ButtonColums_Click(object sender, EventArgs e)
      {
         var rcItemSize = toolStripFilter1ButtonColums.Bounds;
         rcItemSize = toolStripFilter1.RectangleToScreen(rcItemSize);
         AskListColumnNames(listView1, m_Filter1Ids, new Point(rcItemSize.Left, rcItemSize.Bottom));
      }

      private void toolStripFilter2ButtonColums_Click(object sender, EventArgs e)
      {
         var rcItemSize = toolStripFilter2ButtonColums.Bounds;
         rcItemSize = toolStripFilter2.RectangleToScreen(rcItemSize);
         AskListColumnNames(listView2, m_Filter2Ids, new Point(rcItemSize.Left, rcItemSize.Bottom));
      }

      private void buttonOk_Click(object sender, EventArgs e)
      {
         // DialogResult is set before Close so FormClosed can tell OK from Cancel and decide
         // whether to write the table.
         DialogResult = DialogResult.OK;
         Close();
      }

      private void buttonCancel_Click(object sender, EventArgs e)
      {
         DialogResult = DialogResult.Cancel;
         Close();
      }

      /// <summary>
      /// Detaches the shared image list, writes the link table only after OK and only if the
      /// manager is ready, saves both lists' settings in every case, clears any drawing highlight,
      /// and resets the visibility flag in Main.
      /// </summary>
      private void ConnectorsTableForm_FormClosed(object sender, FormClosedEventArgs e)
      {
         toolStripHelp.ImageList = null;
         toolStripFilter1.ImageList = null;
         toolStripFilter2.ImageList = null;

         //Сохранить таблицу для соединений
         if (DialogResult == DialogResult.OK)
         {
            if (Main.NetSwitcher.ActiveManager.MgrPhys.IsReady())
               Main.NetSwitcher.ActiveManager.MgrScheme.LinkTableWrite(m_mapIdLinks, m_mapLinksData);
         }

         //Сохранить параметры списков
         SaveListViewSettings(listView1, 1);
         SaveListViewSettings(listView2, 2);

         // The drawing must not keep a highlight after the form is gone.
         if (!m_idConHighlighted.IsNull)
         {
            HighlightConnector(m_idConHighlighted, false);
            m_idConHighlighted = McObjectId.Null;
         }

         Main.IsConnectorsTableFormVisible = false;
      }

      /// <summary>
      /// Writes every name/value pair from the list's SaveSettins into the subkey made of the form
      /// type name and "\Filter" plus the index, opened for writing. The index keeps the two lists'
      /// settings apart. Returns the number of values written, or 0 when there is nothing to save
      /// or the subkey cannot be opened; both keys are closed on every path after the module key is
      /// opened.
      /// </summary>
      private Int32 SaveListViewSettings(ListViewFiltered listView, Int32 idxList)
      {
         if (listView == null || idxList < 0)
            return 0;

         Dictionary<String, Object> mapSaveData = listView.SaveSettins();
         if (mapSaveData == null)
            return 0;

         RegistryKey rkReg = Main.RegGetModuleKey(true);
         RegistryKey rkFormValues = Main.RegGetSubKey(rkReg, Main.GetSystemTypeName(this) + "\\Filter" + idxList.ToString(McContext.GetCulture()), true);
         if (rkFormValues == null)
         {
            Main.RegCloseKey(rkReg);
            return 0;
         }

         int iResult = mapSaveData.Count;

         //Положить значения в реестр
         foreach (var kvp in mapSaveData)
         {
            Main.RegPutKeyValue(rkFormValues, kvp.Key, kvp.Value);
         }

         Main.RegCloseKey(rkFormValues);
         Main.RegCloseKey(rkReg);

         return iResult;
      }

      /// <summary>
      /// Reads back the subkey written by SaveListViewSettings, opened for reading, collects every
      /// non-null value, and gives them to LoadSettins. Returns its result, or 0 when the key is
      /// absent or empty; Load treats 0 as a request for automatic column sizing.
      /// </summary>
      private Int32 LoadListViewSettings(ListViewFiltered listView, Int32 idxList)
      {
         if (listView == null || idxList < 0)
            return 0;

         RegistryKey rkReg = Main.RegGetModuleKey(true);
         RegistryKey rkFormValues = Main.RegGetSubKey(rkReg, Main.GetSystemTypeName(this) + "\\Filter" + idxList.ToString(McContext.GetCulture()), false);
         if (rkFormValues == null)
         {
            Main.RegCloseKey(rkReg);
            return 0;
         }

         Dictionary<String, Object> mapLoadData = new Dictionary<String, Object>();
         foreach (String sName in rkFormValues.GetValueNames())
         {
            Object objValue = Main.RegGetKeyValue(rkFormValues, sName);
            if (objValue != null)
               mapLoadData[sName] = objValue;
         }
         Main.RegCloseKey(rkFormValues);
         Main.RegCloseKey(rkReg);

         if (mapLoadData.Count == 0)
            return 0;

         Int32 iResult = listView.LoadSettins(mapLoadData);
         mapLoadData.Clear();

         return iResult;
      }

      /// <summary>
      /// Returns the objects of the selected rows, or null (never an empty list) when nothing is
      /// selected or no selected object opens; callers test for null. Each row's Tag must hold an
      /// McObjectId, as UpdateLVItem sets it.
      /// </summary>
      private List<McDynPropObject2> GetSelectedObjects(ListView listView)
      {
         if (listView == null)
            return null;

         if (listView.SelectedIndices.Count == 0)
            return null;

         List<McDynPropObject2> listSelectedObjs = null;
         for (int i = 0; i < listView.SelectedIndices.Count; i++)
         {
            Int32 idxItem = listView.SelectedIndices[i];
            McDynPropObject2 dpmObj = ((McObjectId)listView.Items[idxItem].Tag).GetObject() as McDynPropObject2;
            if (dpmObj != null)
            {
               if (listSelectedObjs == null)
                  listSelectedObjs = new List<McDynPropObject2>();
               listSelectedObjs.Add(dpmObj);
            }
         }

         return listSelectedObjs;
      }

      /// <summary>
      /// Builds the drag payload: the root tag m_DragXmlFormat with one item element per non-null
      /// object, whose guid attribute holds the object's ID. Returns the number of items written;
      /// strXml is untouched when it returns 0 early. GetObjectsFromDragText reads the attribute
      /// back with new Guid(...), so the ID's text must parse as a Guid.
      /// </summary>
      private int MakeDragTextFromObjects(ICollection<McDynPropObject2> objects, ref String strXml)
      {
         if (objects == null)
            return 0;

         if (objects.Count == 0)
            return 0;

         int iResult = 0;

         StringBuilder sbResult = new StringBuilder();
         sbResult.AppendFormat(McContext.GetCulture(), "<{0}>", m_DragXmlFormat);

         foreach (McDynPropObject2 item in objects)
         {
            if (item == null)
               continue;

            sbResult.AppendFormat(McContext.GetCulture(), "<{0} {1}=\"{2}\"/>",
               "item", "guid", item.ID);

            iResult++;
         }

         sbResult.AppendFormat(McContext.GetCulture(), "</{0}>", m_DragXmlFormat);

         strXml = sbResult.ToString();
         return iResult;
      }

      /// <summary>
      /// Parses the dragged string as XML, finds the root m_DragXmlFormat, and turns each item's
      /// guid attribute into an opened object. Any failure (bad XML, no root, which gives a null
      /// node, or a malformed guid) is logged and rejects the whole drop with null. It also returns
      /// null when no object could be opened.
      /// </summary>
      private List<McDynPropObject2> GetObjectsFromDragText(DragEventArgs e)
      {
         if (e.Data == null)
            return null;

         if (!e.Data.GetDataPresent(typeof(String)))
            return null;

         String strXml = (String)e.Data.GetData(typeof(String));

         List<McDynPropObject2> listObjs = null;

         try
         {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strXml);
            XmlNode nodeInfo = xmlDoc.SelectSingleNode(m_DragXmlFormat);
            XmlNodeList listItems = nodeInfo.SelectNodes("item");

            for (int i = 0; i < listItems.Count; i++)
            {
               String strGuid = XTool.GetAttributeValue(listItems[i], "guid");
               Guid guid = new Guid(strGuid);
               McObjectId id = new McObjectId(guid);
               if (!id.IsNull)
               {
                  McDynPropObject2 dpmObj = id.GetObject() as McDynPropObject2;
                  if (dpmObj != null)
                  {
                     if (listObjs == null)
                        listObjs = new List<McDynPropObject2>();
                     listObjs.Add(dpmObj);
                  }
               }
            }
         }
         catch (Exception ex)
         {
                              McContext.DebugOutputMessage(ex); return null;
         }

         return listObjs;
      }

      /// <summary>
      /// Checks only that the text starts and ends with the payload tags, without parsing; this
      /// keeps DragOver, which fires on every mouse move during a drag, inexpensive, while full
      /// parsing waits for the drop.
      /// </summary>
      private bool TestDragText(DragEventArgs e)
      {
         if (e.Data == null)
            return false;

         if (!e.Data.GetDataPresent(typeof(String)))
            return false;

         String strXml = (String)e.Data.GetData(typeof(String));

         //Вдруг кто-то подсунул что-то левое.
         String sHeaderXmlData = String.Format(McContext.GetCulture(), "<{0}>", m_DragXmlFormat );
         String sTailXmlData = String.Format(McContext.GetCulture(), "</{0}>", m_DragXmlFormat);

         if (!strXml.StartsWith(sHeaderXmlData))
            return false;

         if (!strXml.EndsWith(sTailXmlData))
            return false;

         return true;
      }

      /// <summary>
      /// Accepts only this form's payload. The row under the cursor becomes the only selected row,
      /// because that selection is the drop target DragDrop reads later; over empty space the
      /// selection is cleared. It then updates the drawing highlight. It returns true even over
      /// empty space, so Move stays allowed, but DragDrop then finds no selection and does nothing.
      /// </summary>
      private bool ProcessingList_DragOver(ListView listView, DragEventArgs e)
      {
         if (e.Data == null)
            return false;

         if (!e.Data.GetDataPresent(typeof(String)))
            return false;

         String strXml = (String)e.Data.GetData(typeof(String));

         if (!TestDragText(e))
            return false;

         //Выделить объект под курсором, а остальные сбросить
         Point ptMouse = new Point(e.X, e.Y);
         // Drag coordinates are in screen space; HitTest needs client coordinates.
         ptMouse = listView.PointToClient(ptMouse);

         ListViewHitTestInfo info = listView.HitTest(ptMouse);

         Boolean bNeededUpdate = false;

         if (info == null)
         {
            if (listView.SelectedItems.Count > 0)
            {
               listView.SelectedItems.Clear();
               bNeededUpdate = true;
            }
         }
         else
         {
            if (info.Item == null)
            {
               if (listView.SelectedItems.Count > 0)
               {
                  listView.SelectedItems.Clear();
                  bNeededUpdate = true;
               }
            }
            else
            {
               if (!info.Item.Selected)
               {
                  listView.SelectedItems.Clear();
                  info.Item.Selected = true;
                  bNeededUpdate = true;
               }
            }
         }

         // The list is repainted only when its selection actually changed.
         if (bNeededUpdate)
            listView.Update();

         //Отъехать объект коннвктора
         HighlightListviewHitItem(info);

         return true;
      }

      private bool ProcessingList_ItemDrag(ListView listView, ItemDragEventArgs e)
      {
         if (listView == null || e == null)
            return false;

         // Without a selection, or when no selected object opens, no drag starts; the method still
         // returns true.
         List<McDynPropObject2> listDragObs = GetSelectedObjects(listView);
         if (listDragObs != null)
         {
            String sData = string.Empty;
            // DoDragDrop runs the whole drag before it returns, so the target list's DragOver and
            // DragDrop happen inside this call; both lists accept the same payload, including a
            // drop back onto the source list.
            if (MakeDragTextFromObjects(listDragObs, ref sData) > 0)
               listView.DoDragDrop(sData, DragDropEffects.Move);
         }

         return true;
      }

      /// <summary>
      /// Links the dragged objects (sources from the payload) to the objects selected in this list
      /// (set by DragOver) by handing them to McSchemeLevelManager.CreateCollectionLinks together
      /// with m_mapIdLinks. A positive result refreshes both tables and the drawing.
      /// </summary>
      private bool ProcessingList_DragDrop(ListView listView, DragEventArgs e)
      {
         if (listView == null || e == null)
            return false;

         if (listView.SelectedIndices.Count == 0)
            return false;

         // e.Effect holds the value chosen by this list's DragOver handler.
         if ((DragDropEffects.Move & e.Effect) != DragDropEffects.Move)
            return false;

         List<McDynPropObject2> listSetFromObjects = GetObjectsFromDragText(e);
         if (listSetFromObjects == null)
            return false;

         List<McDynPropObject2> listSetToObjects = GetSelectedObjects(listView);

         if (McSchemeLevelManager.CreateCollectionLinks(listSetFromObjects, listSetToObjects, m_mapIdLinks) > 0)
            UpdateAll();

         return true;
      }

      /// <summary>
      /// Hover highlighting follows the mouse; over empty space the hit test has no item and the
      /// highlight is cleared.
      /// </summary>
      private bool ProcessingList_MouseMove(ListView listView, MouseEventArgs e)
      {
         if (listView == null || e == null)
            return false;

         HighlightListviewHitItem(listView.HitTest(e.Location));
         return true;
      }

      /// <summary>
      /// Keeps at most one connector highlighted. No row clears the old one; a different row clears
      /// the old one and highlights the new one; the same row does nothing, so repeated MouseMove
      /// events over one row do not re-highlight. Example: moving A to B switches A off and B on; B
      /// to B changes nothing.
      /// </summary>
      private bool HighlightListviewHitItem(ListViewHitTestInfo lvHitInfo)
      {
         McObjectId idCon = McObjectId.Null;
         if (lvHitInfo != null)
            if (lvHitInfo.Item != null)
               idCon = (McObjectId)lvHitInfo.Item.Tag;

         if (idCon.IsNull)
         {
            //Сбросить подсвтеку предыдущей линии
            if (!m_idConHighlighted.IsNull)
            {
               HighlightConnector(m_idConHighlighted, false);
               m_idConHighlighted = McObjectId.Null;
            }
         }
         else
         {
            //Если линия поменялась и старая еще выделена сбросить
            if (!m_idConHighlighted.IsNull && idCon != m_idConHighlighted)
            {
               HighlightConnector(m_idConHighlighted, false);
               m_idConHighlighted = McObjectId.Null;
            }
            //Если новый объект еще не выделялся, то выделить
            if (m_idConHighlighted.IsNull)
            {
               m_idConHighlighted = idCon;
               HighlightConnector(m_idConHighlighted, true);
            }
         }

         return true;
      }

      /// <summary>
      /// Sets the highlight state of the object and of every marker in its Markers map to
      /// bHighlight; returns false when the id is null or does not open as McDynPropObject2.
      /// </summary>
      private bool HighlightConnector(McObjectId idCon, Boolean bHighlight)
      {
         if (idCon.IsNull)
            return false;

         McDynPropObject2 dpmObj = idCon.GetObject() as McDynPropObject2;
         if (dpmObj == null)
            return false;

         //Выделить сам объект
         Main.HighlightObject(idCon, bHighlight);
         //Выделить метки объекта
         foreach (McObjectId marker in dpmObj.Markers.Values)
         {
            Main.HighlightObject(marker, bHighlight);
         }
         return true;
      }
      #endregion

      #region События табличных интерфейсных элементов
      private void listView1_ItemDrag(object sender, ItemDragEventArgs e)
      {
         ProcessingList_ItemDrag(listView1, e);
      }

      private void listView1_DragOver(object sender, DragEventArgs e)
      {
         if (ProcessingList_DragOver(listView1, e))
            e.Effect = DragDropEffects.Move;
         else
            e.Effect = DragDropEffects.None;
      }

      private void listView1_DragDrop(object sender, DragEventArgs e)
      {
         ProcessingList_DragDrop(listView1, e);
      }

      private void listView2_ItemDrag(object sender, ItemDragEventArgs e)
      {
         ProcessingList_ItemDrag(listView2, e);
      }

      private void listView2_DragOver(object sender, DragEventArgs e)
      {
         if (ProcessingList_DragOver(listView2, e))
            e.Effect = DragDropEffects.Move;
         else
            e.Effect = DragDropEffects.None;
      }

      private void listView2_DragDrop(object sender, DragEventArgs e)
      {
         ProcessingList_DragDrop(listView2, e);
      }

      private void listView1_MouseMove(object sender, MouseEventArgs e)
      {
         ProcessingList_MouseMove(listView1, e);
      }

      private void listView2_MouseMove(object sender, MouseEventArgs e)
      {
         ProcessingList_MouseMove(listView2, e);
      }

      private void toolStripFilter1ButtonRemoveLinks_Click(object sender, EventArgs e)
      {
         ShowRemoveLinksContextMenu(listView1);
      }

      private void toolStripFilter2ButtonRemoveLinks_Click(object sender, EventArgs e)
      {
         ShowRemoveLinksContextMenu(listView2);
      }

      private void listView1_MouseUp(object sender, MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Right)
            ShowRemoveLinksContextMenu(listView1);
      }

      private void listView2_MouseUp(object sender, MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Right)
            ShowRemoveLinksContextMenu(listView2);
      }

      /// <summary>
      /// Shows, at the current mouse position, a menu for removing links of the selected rows: an
      /// All entry tagged 0, then one entry per distinct net id linked to any selected object. Both
      /// the toolbar button and a right-click use it. Returns false when nothing usable is
      /// selected.
      /// </summary>
      private bool ShowRemoveLinksContextMenu(ListView listView)
      {
         // The mouse position is captured first, so the menu opens where the click or button press
         // happened.
         Point ptMenu = Control.MousePosition;

         if (listView == null)
            return false;

         List<McDynPropObject2> objSelList = GetSelectedObjects(listView);
         if (objSelList == null)
            return false;
         if (objSelList.Count == 0)
            return false;

         //Составить перечень ссылок для объектов выделеных в списке
         Dictionary<UInt32, UInt32> mapReferenceNets = new Dictionary<uint, uint>();
         foreach (var obj in objSelList)
         {
            List<UInt32> listNetIds = null;
            if (m_mapIdLinks.TryGetValue(obj.ObjNetId, out listNetIds))
            {
               foreach (UInt32 idRef in listNetIds)
               {
                  // The dictionary works as a set, so a net id linked to several selected objects
                  // is listed once.
                  mapReferenceNets[idRef] = idRef;
               }
            }
         }

         ContextMenuStrip cmMenu = new ContextMenuStrip();

         //Добавить элемент все, удалить все соединения
         ToolStripMenuItem tsmiMenuAll = new ToolStripMenuItem(McConnection.Properties.Resources.IDS_ALL);
         // The tag is boxed as UInt32 so that the handler's (UInt32) unboxing works for every
         // entry, and the handler treats 0 as All.
         tsmiMenuAll.Tag = (UInt32)0;
         cmMenu.Items.Add(tsmiMenuAll);

         //Наполнить меню
         foreach (var netId in mapReferenceNets.Keys)
         {
            // Entries show net ids, not the CustomId numbers drawn in the connections column.
            ToolStripMenuItem itemMenu = new ToolStripMenuItem(netId.ToString(McContext.GetCulture()));
            itemMenu.Tag = netId;
            cmMenu.Items.Add(itemMenu);
         }

         //Обработчик события выбора пункта
         cmMenu.ItemClicked += (sender, e) =>
         {
            UInt32 idReference = (UInt32)e.ClickedItem.Tag;
            List<UInt64> listDeletedKeys = new List<ulong>();

            // Removing all links walks each linked target, queues both key orders for the target's
            // link back to the source, and then drops only the reverse reference back to the source
            // before clearing the source's own list.
            if (idReference == 0)
            {
               //Все ссылки удалить
               foreach (McDynPropObject2 objSource in objSelList)
               {
                  //Найти ссылки добавить в список на удаление и удалить
                  List<UInt32> listLinked = null;
                  if (m_mapIdLinks.TryGetValue(objSource.ObjNetId, out listLinked))
                  {
                     foreach (UInt32 netIdTarget in listLinked)
                     {
                        //Найти ссылки у этого объекта и удалить
                        List<UInt32> idsNetReferenceLink = null;
                        if (m_mapIdLinks.TryGetValue(netIdTarget, out idsNetReferenceLink))
                        {
                           foreach (UInt32 netIdReference in idsNetReferenceLink)
                           {
                              if (netIdReference != objSource.ObjNetId)
                                 continue;
                              listDeletedKeys.Add(Main.MakeUInt64(netIdTarget, netIdReference));
                              listDeletedKeys.Add(Main.MakeUInt64(netIdReference, netIdTarget));
                           }

                           //Удалить целевое
                           idsNetReferenceLink.Remove(objSource.ObjNetId);
                        }
                     }

                     //Очистить запрошеный список
                     listLinked.Clear();
                  }
               }
            }
            else
            {
               //Поиск обратной ссылки **************************************
               List<UInt32> idsNetReferenceLink = null;
               // The chosen target's own list, needed to remove its back-reference to each source;
               // it stays null when the target has no entry.
               m_mapIdLinks.TryGetValue(idReference, out idsNetReferenceLink);

               //Удалить связь у объектов

               foreach (McDynPropObject2 objSource in objSelList)
               {
                  List<UInt32> listLinked = null;
                  if (m_mapIdLinks.TryGetValue(objSource.ObjNetId, out listLinked))
                  {
                     // List.Remove drops only the first matching entry.
                     listLinked.Remove(idReference);
                  }

                  if (idsNetReferenceLink != null)
                     idsNetReferenceLink.Remove(objSource.ObjNetId);

                  //Добавить в список на будущее удаление 
                  listDeletedKeys.Add(Main.MakeUInt64(objSource.ObjNetId, idReference));
                  listDeletedKeys.Add(Main.MakeUInt64(idReference, objSource.ObjNetId)); 
               }
            }

            // The queued keys are removed from the active document's schematic links object;
            // without that object, only the in-memory lists change.
            McDocument docActive = McDocumentsManager.GetActiveDoc();
            McSchematicLinksObj2 objSchemeLinks = Main.NetSwitcher.ActiveManager.MgrProject.GetSchematicLinksObject(docActive);
            if (objSchemeLinks != null)
            {
               foreach (UInt64 ui64DeleteObj in listDeletedKeys)
               {
                  objSchemeLinks.RemoveLink(ui64DeleteObj);
               }
            }

            //Отобразить новые данные
            UpdateAll();
         };
         cmMenu.Show(ptMenu);

         return true;
      }

      private void listView2_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
      {
         UpdateListItemSelection(e);
      }

      private void listView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
      {
         UpdateListItemSelection(e);
      }

      /// <summary>
      /// Shared by both lists: a selected row shows image 477 from the shared image list as its
      /// indicator, and a deselected row gets -1, which shows no image.
      /// </summary>
      bool UpdateListItemSelection(System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
      {
         if (e == null)
            return false;
         if (e.Item == null)
            return false;

         //Выделить индикатор
         if (e.IsSelected)
         {
            e.Item.ImageIndex = 477;
         }
         else
         {
            e.Item.ImageIndex = -1;
         }

         return true;
      }

      /// <summary>
      /// Процедура перехвата сообщений клавиш. Перевод диалога в не модальный режим должен отменять подобный перехват.
      /// </summary>
      protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
      {
         // Main gets the key first; when it reports the key as handled, normal form key processing
         // is skipped.
         if (Main.ProcessCmdKey(msg, this))
            return true;
         return base.ProcessCmdKey(ref msg, keyData);
      }

      #endregion

      #region События графических интерфейсных элементов
      private void listView1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
      {
         updateListViewColumnWidth(listView1, e.ColumnIndex);
      }

      private void listView2_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
      {
         updateListViewColumnWidth(listView2, e.ColumnIndex);
      }

      /// <summary>
      /// Enforces a 40-pixel minimum column width. Setting the width raises ColumnWidthChanged
      /// again, but the width is then already 40 and nothing more happens.
      /// </summary>
      private void updateListViewColumnWidth(ListView listview, Int32 idxColumn)
      {
         if (listview == null || idxColumn < 0 || idxColumn >= listview.Columns.Count)
            return;

         if (listview.Columns[idxColumn].Width < 40)
            listview.Columns[idxColumn].Width = 40;
      }

      #endregion

      #region Методы

      /// <summary>
      /// Reads the metrics of the font currently selected into the device context;
      /// ListView_DrawSubItem uses the average character width and the descent for its padding.
      /// </summary>
      [DllImport("gdi32.dll")]
      private static extern bool GetTextMetrics(IntPtr hdc, out TextMetric lptm);
      #endregion

      #region Сборный код графической части

      /// <summary>
      /// Assigned in Load from McContext.GetImageList and shared by the toolbars and both lists.
      /// </summary>
      private System.Windows.Forms.ImageList m_CommonImageList;
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.SplitContainer splitContainerTablesPainter;
      private System.Windows.Forms.SplitContainer splitContainerTableTable;
      private System.Windows.Forms.Button buttonCancel;
      private System.Windows.Forms.Button buttonOk;
      private Renlelia.GUI.Controls.McToolStrip toolStripHelp;
      private System.Windows.Forms.ToolStripButton toolStripButtonHelp;
      private Renlelia.GUI.Controls.McToolStrip toolStripFilter1;
      private System.Windows.Forms.ToolStripButton toolStripFilter1ButtonFilter;
      private Renlelia.GUI.Controls.McToolStrip toolStripFilter2;
      private System.Windows.Forms.ToolStripButton toolStripFilter2ButtonFilter;
      private McConnection.CustomControl.ListViewFiltered listView1;
      private McConnection.CustomControl.ListViewFiltered listView2;
      private System.Windows.Forms.ToolStripButton toolStripFilter2ButtonRemoveLinks;
      private System.Windows.Forms.ToolStripButton toolStripFilter1ButtonRemoveLinks;
      private System.Windows.Forms.ToolStripButton toolStripFilter1ButtonColums;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
      private System.Windows.Forms.ToolStripButton toolStripFilter2ButtonColums;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

      /// <summary>
      /// Disposes the components container when disposing is true, then lets the base form release
      /// the rest.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the same layout with a plain ComponentResourceManager; the constructor calls
      /// McInitializeComponent instead.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectorsTableForm));
         this.splitContainerTableTable = new System.Windows.Forms.SplitContainer();
         this.listView1 = new McConnection.CustomControl.ListViewFiltered();
         this.toolStripFilter1 = new Renlelia.GUI.Controls.McToolStrip();
         this.toolStripFilter1ButtonFilter = new System.Windows.Forms.ToolStripButton();
         this.toolStripFilter1ButtonColums = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripFilter1ButtonRemoveLinks = new System.Windows.Forms.ToolStripButton();
         this.listView2 = new McConnection.CustomControl.ListViewFiltered();
         this.toolStripFilter2 = new Renlelia.GUI.Controls.McToolStrip();
         this.toolStripFilter2ButtonFilter = new System.Windows.Forms.ToolStripButton();
         this.toolStripFilter2ButtonColums = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripFilter2ButtonRemoveLinks = new System.Windows.Forms.ToolStripButton();
         this.splitContainerTablesPainter = new System.Windows.Forms.SplitContainer();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.buttonOk = new System.Windows.Forms.Button();
         this.toolStripHelp = new Renlelia.GUI.Controls.McToolStrip();
         this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
         this.splitContainerTableTable.Panel1.SuspendLayout();
         this.splitContainerTableTable.Panel2.SuspendLayout();
         this.splitContainerTableTable.SuspendLayout();
         this.toolStripFilter1.SuspendLayout();
         this.toolStripFilter2.SuspendLayout();
         this.splitContainerTablesPainter.Panel1.SuspendLayout();
         this.splitContainerTablesPainter.SuspendLayout();
         this.toolStripHelp.SuspendLayout();
         this.SuspendLayout();
         // 
         // splitContainerTableTable
         // 
         resources.ApplyResources(this.splitContainerTableTable, "splitContainerTableTable");
         this.splitContainerTableTable.Name = "splitContainerTableTable";
         // 
         // splitContainerTableTable.Panel1
         // 
         this.splitContainerTableTable.Panel1.Controls.Add(this.listView1);
         this.splitContainerTableTable.Panel1.Controls.Add(this.toolStripFilter1);
         resources.ApplyResources(this.splitContainerTableTable.Panel1, "splitContainerTableTable.Panel1");
         // 
         // splitContainerTableTable.Panel2
         // 
         this.splitContainerTableTable.Panel2.Controls.Add(this.listView2);
         this.splitContainerTableTable.Panel2.Controls.Add(this.toolStripFilter2);
         // 
         // listView1
         // 
         this.listView1.AllowDrop = true;
         resources.ApplyResources(this.listView1, "listView1");
         this.listView1.FullRowSelect = true;
         this.listView1.GridLines = true;
         this.listView1.HideSelection = false;
         this.listView1.Name = "listView1";
         this.listView1.ShadeColor = System.Drawing.Color.WhiteSmoke;
         this.listView1.ShowItemToolTips = true;
         this.listView1.SortOrder = true;
         this.listView1.UseCompatibleStateImageBehavior = false;
         this.listView1.View = System.Windows.Forms.View.Details;
         this.listView1.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView1_ColumnWidthChanged);
         this.listView1.DragOver += new System.Windows.Forms.DragEventHandler(this.listView1_DragOver);
         this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseUp);
         this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
         this.listView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseMove);
         this.listView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView1_ItemSelectionChanged);
         this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
         // 
         // toolStripFilter1
         // 
         resources.ApplyResources(this.toolStripFilter1, "toolStripFilter1");
         this.toolStripFilter1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.toolStripFilter1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFilter1ButtonFilter,
            this.toolStripFilter1ButtonColums,
            this.toolStripSeparator1,
            this.toolStripFilter1ButtonRemoveLinks});
         this.toolStripFilter1.Location = new System.Drawing.Point(3, 0);
         this.toolStripFilter1.Name = "toolStripFilter1";
         // 
         // toolStripFilter1ButtonFilter
         // 
         this.toolStripFilter1ButtonFilter.CheckOnClick = true;
         this.toolStripFilter1ButtonFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter1ButtonFilter, "toolStripFilter1ButtonFilter");
         this.toolStripFilter1ButtonFilter.Name = "toolStripFilter1ButtonFilter";
         this.toolStripFilter1ButtonFilter.Click += new System.EventHandler(this.toolStripFilter1ButtonFilter_Click);
         // 
         // toolStripFilter1ButtonColums
         // 
         this.toolStripFilter1ButtonColums.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter1ButtonColums, "toolStripFilter1ButtonColums");
         this.toolStripFilter1ButtonColums.Name = "toolStripFilter1ButtonColums";
         this.toolStripFilter1ButtonColums.Click += new System.EventHandler(this.toolStripFilter1ButtonColums_Click);
         // 
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
         // 
         // toolStripFilter1ButtonRemoveLinks
         // 
         this.toolStripFilter1ButtonRemoveLinks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter1ButtonRemoveLinks, "toolStripFilter1ButtonRemoveLinks");
         this.toolStripFilter1ButtonRemoveLinks.Name = "toolStripFilter1ButtonRemoveLinks";
         this.toolStripFilter1ButtonRemoveLinks.Click += new System.EventHandler(this.toolStripFilter1ButtonRemoveLinks_Click);
         // 
         // listView2
         // 
         this.listView2.AllowDrop = true;
         resources.ApplyResources(this.listView2, "listView2");
         this.listView2.FullRowSelect = true;
         this.listView2.GridLines = true;
         this.listView2.HideSelection = false;
         this.listView2.Name = "listView2";
         this.listView2.ShadeColor = System.Drawing.Color.WhiteSmoke;
         this.listView2.SortOrder = true;
         this.listView2.UseCompatibleStateImageBehavior = false;
         this.listView2.View = System.Windows.Forms.View.Details;
         this.listView2.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView2_ColumnWidthChanged);
         this.listView2.DragOver += new System.Windows.Forms.DragEventHandler(this.listView2_DragOver);
         this.listView2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView2_MouseUp);
         this.listView2.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView2_DragDrop);
         this.listView2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView2_MouseMove);
         this.listView2.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView2_ItemSelectionChanged);
         this.listView2.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView2_ItemDrag);
         // 
         // toolStripFilter2
         // 
         resources.ApplyResources(this.toolStripFilter2, "toolStripFilter2");
         this.toolStripFilter2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.toolStripFilter2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFilter2ButtonFilter,
            this.toolStripFilter2ButtonColums,
            this.toolStripSeparator2,
            this.toolStripFilter2ButtonRemoveLinks});
         this.toolStripFilter2.Location = new System.Drawing.Point(3, 0);
         this.toolStripFilter2.Name = "toolStripFilter2";
         // 
         // toolStripFilter2ButtonFilter
         // 
         this.toolStripFilter2ButtonFilter.CheckOnClick = true;
         this.toolStripFilter2ButtonFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter2ButtonFilter, "toolStripFilter2ButtonFilter");
         this.toolStripFilter2ButtonFilter.Name = "toolStripFilter2ButtonFilter";
         this.toolStripFilter2ButtonFilter.Click += new System.EventHandler(this.toolStripFilter2ButtonFilter_Click);
         // 
         // toolStripFilter2ButtonColums
         // 
         this.toolStripFilter2ButtonColums.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter2ButtonColums, "toolStripFilter2ButtonColums");
         this.toolStripFilter2ButtonColums.Name = "toolStripFilter2ButtonColums";
         this.toolStripFilter2ButtonColums.Click += new System.EventHandler(this.toolStripFilter2ButtonColums_Click);
         // 
         // toolStripSeparator2
         // 
         this.toolStripSeparator2.Name = "toolStripSeparator2";
         resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
         // 
         // toolStripFilter2ButtonRemoveLinks
         // 
         this.toolStripFilter2ButtonRemoveLinks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter2ButtonRemoveLinks, "toolStripFilter2ButtonRemoveLinks");
         this.toolStripFilter2ButtonRemoveLinks.Name = "toolStripFilter2ButtonRemoveLinks";
         this.toolStripFilter2ButtonRemoveLinks.Click += new System.EventHandler(this.toolStripFilter2ButtonRemoveLinks_Click);
         // 
         // splitContainerTablesPainter
         // 
         resources.ApplyResources(this.splitContainerTablesPainter, "splitContainerTablesPainter");
         this.splitContainerTablesPainter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.splitContainerTablesPainter.Name = "splitContainerTablesPainter";
         // 
         // splitContainerTablesPainter.Panel1
         // 
         this.splitContainerTablesPainter.Panel1.Controls.Add(this.splitContainerTableTable);
         this.splitContainerTablesPainter.Panel2Collapsed = true;
         // 
         // buttonCancel
         // 
         resources.ApplyResources(this.buttonCancel, "buttonCancel");
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.UseVisualStyleBackColor = true;
         this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
         // 
         // buttonOk
         // 
         resources.ApplyResources(this.buttonOk, "buttonOk");
         this.buttonOk.Name = "buttonOk";
         this.buttonOk.UseVisualStyleBackColor = true;
         this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
         // 
         // toolStripHelp
         // 
         resources.ApplyResources(this.toolStripHelp, "toolStripHelp");
         this.toolStripHelp.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.toolStripHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
         this.toolStripHelp.Location = new System.Drawing.Point(12, 572);
         this.toolStripHelp.Name = "toolStripHelp";
         // 
         // toolStripButtonHelp
         // 
         this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
         this.toolStripButtonHelp.Name = "toolStripButtonHelp";
         this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
         // 
         // ConnectorsTableForm
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.Controls.Add(this.toolStripHelp);
         this.Controls.Add(this.buttonOk);
         this.Controls.Add(this.buttonCancel);
         this.Controls.Add(this.splitContainerTablesPainter);
         this.MinimizeBox = false;
         this.Name = "ConnectorsTableForm";
         this.ShowInTaskbar = false;
         this.Load += new System.EventHandler(this.ConnectorsTableForm_Load);
         this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConnectorsTableForm_FormClosed);
         this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConnectorsTableForm_HelpRequested);
         this.splitContainerTableTable.Panel1.ResumeLayout(false);
         this.splitContainerTableTable.Panel2.ResumeLayout(false);
         this.splitContainerTableTable.ResumeLayout(false);
         this.toolStripFilter1.ResumeLayout(false);
         this.toolStripFilter1.PerformLayout();
         this.toolStripFilter2.ResumeLayout(false);
         this.toolStripFilter2.PerformLayout();
         this.splitContainerTablesPainter.Panel1.ResumeLayout(false);
         this.splitContainerTablesPainter.ResumeLayout(false);
         this.toolStripHelp.ResumeLayout(false);
         this.toolStripHelp.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      /// <summary>
      /// Builds the layout the constructor uses. The two tables sit in the two panels of the inner
      /// splitter, inside the first panel of an outer splitter whose second panel is collapsed.
      /// Resources come through McCompResMan, so localized text follows McContext.GetCulture rather
      /// than the thread culture. Event handlers for the lists, toolbars, buttons and form are
      /// wired here.
      /// </summary>
      private void McInitializeComponent()
      {
         ComponentResourceManager resources = new McCompResMan(typeof(ConnectorsTableForm));
         this.splitContainerTableTable = new System.Windows.Forms.SplitContainer();
         this.listView1 = new McConnection.CustomControl.ListViewFiltered();
         this.toolStripFilter1 = new Renlelia.GUI.Controls.McToolStrip();
         this.toolStripFilter1ButtonFilter = new System.Windows.Forms.ToolStripButton();
         this.toolStripFilter1ButtonColums = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripFilter1ButtonRemoveLinks = new System.Windows.Forms.ToolStripButton();
         this.listView2 = new McConnection.CustomControl.ListViewFiltered();
         this.toolStripFilter2 = new Renlelia.GUI.Controls.McToolStrip();
         this.toolStripFilter2ButtonFilter = new System.Windows.Forms.ToolStripButton();
         this.toolStripFilter2ButtonColums = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripFilter2ButtonRemoveLinks = new System.Windows.Forms.ToolStripButton();
         this.splitContainerTablesPainter = new System.Windows.Forms.SplitContainer();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.buttonOk = new System.Windows.Forms.Button();
         this.toolStripHelp = new Renlelia.GUI.Controls.McToolStrip();
         this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
         this.splitContainerTableTable.Panel1.SuspendLayout();
         this.splitContainerTableTable.Panel2.SuspendLayout();
         this.splitContainerTableTable.SuspendLayout();
         this.toolStripFilter1.SuspendLayout();
         this.toolStripFilter2.SuspendLayout();
         this.splitContainerTablesPainter.Panel1.SuspendLayout();
         this.splitContainerTablesPainter.SuspendLayout();
         this.toolStripHelp.SuspendLayout();
         this.SuspendLayout();
         // 
         // splitContainerTableTable
         // 
         resources.ApplyResources(this.splitContainerTableTable, "splitContainerTableTable");
         this.splitContainerTableTable.Name = "splitContainerTableTable";
         // 
         // splitContainerTableTable.Panel1
         // 
         this.splitContainerTableTable.Panel1.Controls.Add(this.listView1);
         this.splitContainerTableTable.Panel1.Controls.Add(this.toolStripFilter1);
         resources.ApplyResources(this.splitContainerTableTable.Panel1, "splitContainerTableTable.Panel1");
         // 
         // splitContainerTableTable.Panel2
         // 
         this.splitContainerTableTable.Panel2.Controls.Add(this.listView2);
         this.splitContainerTableTable.Panel2.Controls.Add(this.toolStripFilter2);
         // 
         // listView1
         // 
         this.listView1.AllowDrop = true;
         resources.ApplyResources(this.listView1, "listView1");
         this.listView1.FullRowSelect = true;
         this.listView1.GridLines = true;
         this.listView1.HideSelection = false;
         this.listView1.Name = "listView1";
         this.listView1.ShadeColor = System.Drawing.Color.WhiteSmoke;
         this.listView1.ShowItemToolTips = true;
         this.listView1.SortOrder = true;
         this.listView1.UseCompatibleStateImageBehavior = false;
         this.listView1.View = System.Windows.Forms.View.Details;
         this.listView1.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView1_ColumnWidthChanged);
         this.listView1.DragOver += new System.Windows.Forms.DragEventHandler(this.listView1_DragOver);
         this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseUp);
         this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
         this.listView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseMove);
         this.listView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView1_ItemSelectionChanged);
         this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
         // 
         // toolStripFilter1
         // 
         resources.ApplyResources(this.toolStripFilter1, "toolStripFilter1");
         this.toolStripFilter1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.toolStripFilter1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFilter1ButtonFilter,
            this.toolStripFilter1ButtonColums,
            this.toolStripSeparator1,
            this.toolStripFilter1ButtonRemoveLinks});
         this.toolStripFilter1.Location = new System.Drawing.Point(3, 0);
         this.toolStripFilter1.Name = "toolStripFilter1";
         // 
         // toolStripFilter1ButtonFilter
         // 
         this.toolStripFilter1ButtonFilter.CheckOnClick = true;
         this.toolStripFilter1ButtonFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter1ButtonFilter, "toolStripFilter1ButtonFilter");
         this.toolStripFilter1ButtonFilter.Name = "toolStripFilter1ButtonFilter";
         this.toolStripFilter1ButtonFilter.Click += new System.EventHandler(this.toolStripFilter1ButtonFilter_Click);
         // 
         // toolStripFilter1ButtonColums
         // 
         this.toolStripFilter1ButtonColums.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter1ButtonColums, "toolStripFilter1ButtonColums");
         this.toolStripFilter1ButtonColums.Name = "toolStripFilter1ButtonColums";
         this.toolStripFilter1ButtonColums.Click += new System.EventHandler(this.toolStripFilter1ButtonColums_Click);
         // 
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
         // 
         // toolStripFilter1ButtonRemoveLinks
         // 
         this.toolStripFilter1ButtonRemoveLinks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter1ButtonRemoveLinks, "toolStripFilter1ButtonRemoveLinks");
         this.toolStripFilter1ButtonRemoveLinks.Name = "toolStripFilter1ButtonRemoveLinks";
         this.toolStripFilter1ButtonRemoveLinks.Click += new System.EventHandler(this.toolStripFilter1ButtonRemoveLinks_Click);
         // 
         // listView2
         // 
         this.listView2.AllowDrop = true;
         resources.ApplyResources(this.listView2, "listView2");
         this.listView2.FullRowSelect = true;
         this.listView2.GridLines = true;
         this.listView2.HideSelection = false;
         this.listView2.Name = "listView2";
         this.listView2.ShadeColor = System.Drawing.Color.WhiteSmoke;
         this.listView2.SortOrder = true;
         this.listView2.UseCompatibleStateImageBehavior = false;
         this.listView2.View = System.Windows.Forms.View.Details;
         this.listView2.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView2_ColumnWidthChanged);
         this.listView2.DragOver += new System.Windows.Forms.DragEventHandler(this.listView2_DragOver);
         this.listView2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView2_MouseUp);
         this.listView2.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView2_DragDrop);
         this.listView2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView2_MouseMove);
         this.listView2.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView2_ItemSelectionChanged);
         this.listView2.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView2_ItemDrag);
         // 
         // toolStripFilter2
         // 
         resources.ApplyResources(this.toolStripFilter2, "toolStripFilter2");
         this.toolStripFilter2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.toolStripFilter2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFilter2ButtonFilter,
            this.toolStripFilter2ButtonColums,
            this.toolStripSeparator2,
            this.toolStripFilter2ButtonRemoveLinks});
         this.toolStripFilter2.Location = new System.Drawing.Point(3, 0);
         this.toolStripFilter2.Name = "toolStripFilter2";
         // 
         // toolStripFilter2ButtonFilter
         // 
         this.toolStripFilter2ButtonFilter.CheckOnClick = true;
         this.toolStripFilter2ButtonFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter2ButtonFilter, "toolStripFilter2ButtonFilter");
         this.toolStripFilter2ButtonFilter.Name = "toolStripFilter2ButtonFilter";
         this.toolStripFilter2ButtonFilter.Click += new System.EventHandler(this.toolStripFilter2ButtonFilter_Click);
         // 
         // toolStripFilter2ButtonColums
         // 
         this.toolStripFilter2ButtonColums.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter2ButtonColums, "toolStripFilter2ButtonColums");
         this.toolStripFilter2ButtonColums.Name = "toolStripFilter2ButtonColums";
         this.toolStripFilter2ButtonColums.Click += new System.EventHandler(this.toolStripFilter2ButtonColums_Click);
         // 
         // toolStripSeparator2
         // 
         this.toolStripSeparator2.Name = "toolStripSeparator2";
         resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
         // 
         // toolStripFilter2ButtonRemoveLinks
         // 
         this.toolStripFilter2ButtonRemoveLinks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripFilter2ButtonRemoveLinks, "toolStripFilter2ButtonRemoveLinks");
         this.toolStripFilter2ButtonRemoveLinks.Name = "toolStripFilter2ButtonRemoveLinks";
         this.toolStripFilter2ButtonRemoveLinks.Click += new System.EventHandler(this.toolStripFilter2ButtonRemoveLinks_Click);
         // 
         // splitContainerTablesPainter
         // 
         resources.ApplyResources(this.splitContainerTablesPainter, "splitContainerTablesPainter");
         this.splitContainerTablesPainter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.splitContainerTablesPainter.Name = "splitContainerTablesPainter";
         // 
         // splitContainerTablesPainter.Panel1
         // 
         this.splitContainerTablesPainter.Panel1.Controls.Add(this.splitContainerTableTable);
         this.splitContainerTablesPainter.Panel2Collapsed = true;
         // 
         // buttonCancel
         // 
         resources.ApplyResources(this.buttonCancel, "buttonCancel");
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.UseVisualStyleBackColor = true;
         this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
         // 
         // buttonOk
         // 
         resources.ApplyResources(this.buttonOk, "buttonOk");
         this.buttonOk.Name = "buttonOk";
         this.buttonOk.UseVisualStyleBackColor = true;
         this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
         // 
         // toolStripHelp
         // 
         resources.ApplyResources(this.toolStripHelp, "toolStripHelp");
         this.toolStripHelp.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.toolStripHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
         this.toolStripHelp.Location = new System.Drawing.Point(12, 572);
         this.toolStripHelp.Name = "toolStripHelp";
         // 
         // toolStripButtonHelp
         // 
         this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
         this.toolStripButtonHelp.Name = "toolStripButtonHelp";
         this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
         // 
         // ConnectorsTableForm
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.Controls.Add(this.toolStripHelp);
         this.Controls.Add(this.buttonOk);
         this.Controls.Add(this.buttonCancel);
         this.Controls.Add(this.splitContainerTablesPainter);
         this.MinimizeBox = false;
         this.Name = "ConnectorsTableForm";
         this.ShowInTaskbar = false;
         this.Load += new System.EventHandler(this.ConnectorsTableForm_Load);
         this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConnectorsTableForm_FormClosed);
         this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConnectorsTableForm_HelpRequested);
         this.splitContainerTableTable.Panel1.ResumeLayout(false);
         this.splitContainerTableTable.Panel2.ResumeLayout(false);
         this.splitContainerTableTable.ResumeLayout(false);
         this.toolStripFilter1.ResumeLayout(false);
         this.toolStripFilter1.PerformLayout();
         this.toolStripFilter2.ResumeLayout(false);
         this.toolStripFilter2.PerformLayout();
         this.splitContainerTablesPainter.Panel1.ResumeLayout(false);
         this.splitContainerTablesPainter.ResumeLayout(false);
         this.toolStripHelp.ResumeLayout(false);
         this.toolStripHelp.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      /// <summary>
      /// Resource manager whose lookups first try the application culture from McContext and, on
      /// any exception, fall back to the base lookup. ApplyResources falls back to the invariant
      /// culture instead, and failures there are swallowed, so a resource problem cannot stop the
      /// form from being built.
      /// </summary>
      private class McCompResMan : ComponentResourceManager
      {
         /// <summary>
         /// Read on every call, so a change of the application culture affects later lookups.
         /// </summary>
         private System.Globalization.CultureInfo Culture
         {
            get
            {
               return McContext.GetCulture();
            }
         }

         public McCompResMan(Type t) : base(t) { }

         /// <summary>
         /// Only an exception triggers the fallback; a lookup that finds nothing returns null and
         /// is passed straight back.
         /// </summary>
         public override object GetObject(string name)
         {
            try
            {
               return base.GetObject(name, Culture);
            }
            catch
            { }

            return base.GetObject(name);
         }

         /// <summary>
         /// Not an override, so a call made through a ComponentResourceManager reference reaches
         /// the base method instead of this one.
         /// </summary>
         public System.IO.UnmanagedMemoryStream GetStream(string name)
         {
            try
            {
               return base.GetStream(name, Culture);
            }
            catch
            { }

            return base.GetStream(name);
         }

         public override string GetString(string name)
         {
            try
            {
               return base.GetString(name, Culture);
            }
            catch
            { }

            return base.GetString(name);
         }

         /// <summary>
         /// The culture argument is ignored: the application culture is tried first and the
         /// invariant culture second.
         /// </summary>
         public override void ApplyResources(object value, string objectName, System.Globalization.CultureInfo culture)
         {
            try
            {
               base.ApplyResources(value, objectName, Culture);
            }
            catch
            {
               try
               {
                  base.ApplyResources(value, objectName, System.Globalization.CultureInfo.InvariantCulture);
               }
               catch
               { }
            }
         }
      }
      #endregion
   }
}
