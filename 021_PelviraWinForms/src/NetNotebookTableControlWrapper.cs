/*
 * Wraps a NotebookTable control behind INetNotebookTableControl, and CreateControl must run first.
 * The other methods check that the control exists and otherwise return a fallback or do nothing.
 * SetContent parses table text with NoteRtfConverter into widths, headers and rows, and
 * InitCallBack forwards double-clicked cell text to a service.
 */
using System.Drawing.Printing;
using System.Collections.Generic;
using Pelvira.DataServices;
using System.Windows.Forms;
using Pelvira.WinForms.Properties;
using Pelvira.Text;


namespace Pelvira.WinForms
{
   /// <summary>
   /// Обертка элемента управления таблицей
   /// </summary>
   public  class NetNotebookTableControlWrapper : INetNotebookTableControl, System.IDisposable
   {
      private NotebookTable m_tableCntrl;
      private McNetNotebookTableService m_pCallBack;


      /// <summary>
      /// Создает элемент управления таблицей
      /// </summary>
      public void CreateControl()
      {
            m_tableCntrl = new NotebookTable();
            m_tableCntrl.Invalidate();

         if (m_tableCntrl != null)
            m_tableCntrl.Show();
      }

      public System.IntPtr GetHandle()
      {

         if (m_tableCntrl != null)
               return m_tableCntrl.Handle;

         // A zero handle tells the caller that CreateControl has not run.
         return (System.IntPtr)0;
      }

      public DialogResult ResizeControl(int x, int y, int width, int height)
      {
         if (m_tableCntrl != null)
         {
            m_tableCntrl.Left = x;
            m_tableCntrl.Top = y;
            m_tableCntrl.Width = width;
            m_tableCntrl.Height = height;
            m_tableCntrl.Invalidate();
            m_tableCntrl.Show();

            return DialogResult.OK;
         }

         return DialogResult.Abort;
      }
    

      public void Dispose()
      {
          
      }
      
      public DialogResult Show(System.Windows.Forms.IWin32Window owner)
      {
         if (m_tableCntrl != null)
            m_tableCntrl.Show();

         return DialogResult.OK;
      }


      public DialogResult SetContent(string sTableContent)
      {
            // Nothing is parsed for content that IsNullOrWhiteSpace rejects or that is a single
            // null character.
            if (m_tableCntrl != null && !sTableContent.IsNullOrWhiteSpace() && sTableContent != "\0")
            {

                List<int> columnsWidthList = new List<int>();
                List<string> columnsHeadersList = new List<string>();
                NoteRtfConverter converter = new NoteRtfConverter();
                converter.GetColumnInfo(sTableContent, out columnsWidthList, out columnsHeadersList);

                // Without column widths or headers the table is left unchanged.
                if (columnsWidthList.Count < 1 || columnsHeadersList.Count < 1)
                    return DialogResult.OK;

                List<List<string>> cntntLst = converter.GetTableContent(sTableContent, columnsWidthList.Count);


                // Content is applied only when the first row has one cell per column width, so
                // three widths and a two-cell first row leave the table as it was.
                if (cntntLst != null && columnsWidthList.Count == cntntLst[0].Count)
                {
                    m_tableCntrl.TableContent = cntntLst;  //строки
                    m_tableCntrl.ColumnsWidthList = columnsWidthList;
                    m_tableCntrl.ColumnsHeadersList = columnsHeadersList;
                }
                    
            }
                

            // OK is returned in every case, so the result does not show whether content was
            // applied.
            return DialogResult.OK;
      }

      
 
        
      public virtual void InitCallBack(McNetNotebookTableService pCallBack)
      {
        m_pCallBack = pCallBack;
        // Calling this before CreateControl stores the callback but attaches no handler. A second
        // call adds another handler, so one double-click would notify the service twice.
        if (m_pCallBack != null && m_tableCntrl != null && m_tableCntrl.DataTable !=null)
        {
                m_tableCntrl.DataTable.MouseDoubleClick += new MouseEventHandler((sen, args) => 
                {
                    string content = m_tableCntrl.GetSelectedCellsText();
                    m_pCallBack.OnSelectRecord(content);
                    m_tableCntrl.Focus();
                });
        }
      }
   }

}
