/*
 * Lists the active drawing's linetypes in a read-only grid, lets the user pick one, and hands the
 * chosen name back to the parent style form. Load reads the linetype table into two parallel lists
 * and builds one grid row per entry. A click on cell content records the row and enables OK. OK
 * copies that row's name into StyleMLineCom.MLTypeLine, raises flgChangedMLTypeLine and starts the
 * parent's TimerRenewal. The load button opens TypeLineLoadUI and appends whatever linetype it
 * reports through StyleMLineCom.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using Microsoft.VisualBasic.CompilerServices;

namespace lanrovo
{
    partial class TypeLineSelectUI : Form
    {
        /// <summary>
        /// Owning form, set in the constructor; OK starts its TimerRenewal, so it must be non-null
        /// when OK is pressed.
        /// </summary>
        private StyleMLineNewUI frmParent;

        /// <summary>
        /// Position in arrCommentLineType, advanced in step with the foreach over arrNameLineType
        /// so that each name meets its own comment.
        /// </summary>
        private int i;
        private string strLoadedLineTypes;
        /// <summary>
        /// Grid row of the last clicked cell; OK reads the linetype name from this row.
        /// </summary>
        private int y;
        private int x;

        /// <summary>
        /// Parallel lists filled in table order: entry n of the names belongs with entry n of the
        /// comments.
        /// </summary>
        private ArrayList arrNameLineType = new ArrayList();
        private ArrayList arrCommentLineType = new ArrayList();

        /// <summary>
        /// Captured from the active document when the form is created; curDb and ed are taken from
        /// it in the constructor.
        /// </summary>
        private HostMgd.ApplicationServices.Document curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        private Database curDb;
        private HostMgd.EditorInput.Editor ed;

        /// <summary>
        /// Load and KeyDown are hooked here, while the button and grid handlers are attached by the
        /// designer property setters during InitializeComponent.
        /// </summary>
        internal TypeLineSelectUI(StyleMLineNewUI p)
        {
            this.Load += new System.EventHandler(this.TypeLineSelectUI_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TypeLineSelectUI_KeyDown);
            curDb = curDoc.Database;
            ed = curDoc.Editor;
            InitializeComponent();
            frmParent=p;
        }

        private void TypeLineSelectUI_Load(System.Object sender, System.EventArgs e)
        {
            this.Text = My.StyleMLine.Resources.StyleMLine_Resources.TypeLineSelectUI_Text;

            this.gbTypesLineSelect.Text = My.StyleMLine.Resources.StyleMLine_Resources.gbTypesLineSelect_Text;
            this.btOKTypesLineSelect.Text = My.StyleMLine.Resources.StyleMLine_Resources.btOKTypesLineSelect_Text;
            this.btRepealTypesLineSelect.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRepealTypesLineSelect_Text;
            this.btLoadTypesLineSelect.Text = My.StyleMLine.Resources.StyleMLine_Resources.btLoadTypesLineSelect_Text;
            this.btReferenceTypesLineSelect.Text = My.StyleMLine.Resources.StyleMLine_Resources.btReferenceTypesLineSelect_Text;

            // Заполняем перечень типов линий
            try
            {
                // The transaction is only read from and never committed; disposing it at the end
                // of the using block ends it.
                using (var ts = curDb.TransactionManager.StartTransaction())
                {
                    // Открываем таблицу типов линий для чтения
                    var lineTypeTable = (LinetypeTable)ts.GetObject(curDb.LinetypeTableId, OpenMode.ForRead);
                    // Проходим по всем записям таблицы
                    foreach (ObjectId recordId in lineTypeTable)
                    {
                        // Открываем запись для чтения
                        var lineTypeRecord = (LinetypeTableRecord)ts.GetObject(recordId, OpenMode.ForRead);
                        // Добавляем запись в список.
                        arrNameLineType.Add(lineTypeRecord.Name);
                        arrCommentLineType.Add(lineTypeRecord.Comments);
                    }
                }
            }
            catch (Teigha.Runtime.Exception ex)
            {
                // On a Teigha error the message is shown and Load goes on building the grid from
                // whatever entries were collected.
                System.Windows.Forms.MessageBox.Show(
                    My.StyleMLine.Resources.StyleMLine_Resources.TypeLineSelectUI_Load_Handling_Exceptions+"\r"+ ex.ToString(),
                    My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


            Font Font4 = new Font("Arial", 8, FontStyle.Bold);
            Font Font3 = new Font("Arial", 8, FontStyle.Regular);

            // Columns and rows are cleared so the grid is rebuilt from scratch each time the form
            // loads.
            DataGridView1.Columns.Clear();
            DataGridView1.Rows.Clear();

            DataGridViewColumn colName = new DataGridViewTextBoxColumn();
            colName.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.FillDataGridView_Name;
            colName.Name = "Name";
            colName.ReadOnly = true;
            colName.Width = 120;
            DataGridView1.Columns.Add(colName);

            DataGridViewColumn colClarification = new DataGridViewTextBoxColumn();
            colClarification.HeaderText = My.StyleMLine.Resources.StyleMLine_Resources.FillDataGridView_Clarification;
            colClarification.Name = "Clarification";
            colClarification.ReadOnly = true;
            colClarification.Width = 360;
            DataGridView1.Columns.Add(colClarification);

            // Rows built here supply only name and comment cells, so this blank-headed third
            // column carries no data from this code.
            DataGridViewColumn colReserv = new DataGridViewTextBoxColumn();
            colReserv.HeaderText = " ";
            colReserv.Name = "Reserve";
            colReserv.ReadOnly = true;
            colReserv.Width = 160;
            DataGridView1.Columns.Add(colReserv);

            //заполнение данных
            i = 0;
            // Example: three linetypes produce rows 0, 1 and 2, and i ends at 3.
            if ((arrNameLineType.Count > 0))
            {
                foreach (object NameLineTypeArrayValue in arrNameLineType)
                {
                    DataGridViewCell nameCell = new DataGridViewTextBoxCell();
                    DataGridViewCell commentCell = new DataGridViewTextBoxCell();
                    DataGridViewRow row = new DataGridViewRow();

                    nameCell.Value = Conversions.ToString(NameLineTypeArrayValue);
                    commentCell.Value = arrCommentLineType[i];
                    row.Cells.AddRange(new DataGridViewCell[] { nameCell, commentCell });
                    DataGridView1.Rows.Add(row);
                    i += 1;
                }
            }


            DataGridView1.DefaultCellStyle.Font = Font3;
            DataGridView1.GridColor = Color.White;
            DataGridView1.RowHeadersVisible = false;

            DataGridView1.AllowUserToAddRows = false;
            DataGridView1.AllowUserToDeleteRows = false;
            DataGridView1.ReadOnly = true;
            DataGridView1.AllowUserToResizeColumns = true;
            DataGridView1.AllowUserToOrderColumns = true;

            DataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            DataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;

            // With the selection cleared and OK disabled below, nothing counts as chosen until the
            // user clicks a cell's content.
            DataGridView1.ClearSelection();

            btOKTypesLineSelect.Enabled = false;


        }

        /// <summary>
        /// Cancel closes the form without touching StyleMLineCom or the parent's timer.
        /// </summary>
        private void btRepealTypesLineSelect_Click(System.Object sender, System.EventArgs e)
        {
            Close();
        }



        private void btOKTypesLineSelect_Click(System.Object sender, System.EventArgs e)
        {
            // Cells[0] is the Name column by index, so the name is read even if the user clicked
            // the comment cell or reordered the columns on screen.
            StyleMLineCom.MLTypeLine = Conversions.ToString(DataGridView1.Rows[y].Cells[0].Value);
            DataGridView1.ClearSelection();

            // The flag and the timer start are the signal to the parent form that the linetype has
            // changed.
            StyleMLineCom.flgChangedMLTypeLine = true;

            
            
            frmParent.TimerRenewal.Start();

            Close();

        }

        private void btLoadTypesLineSelect_Click(System.Object sender, System.EventArgs e)
        {
            // The child dialog reports its result through StyleMLineCom.strLoadLineType and
            // strCommentLoadLineType instead of through a return value.
            TypeLineLoadUI Dlg = new TypeLineLoadUI(this);

            HostMgd.ApplicationServices.Application.ShowModalDialog(Dlg);
            if ((Dlg.DialogResult == DialogResult.OK))
            {
                // An empty name means nothing was loaded, so no row is added; a non-empty name is
                // appended as a new last row.
                if ((Operators.CompareString(StyleMLineCom.strLoadLineType, "", false) != 0))
                {
                    DataGridViewCell nameCell = new DataGridViewTextBoxCell();
                    DataGridViewCell commentCell = new DataGridViewTextBoxCell();
                    DataGridViewRow row = new DataGridViewRow();

                    nameCell.Value = StyleMLineCom.strLoadLineType;
                    commentCell.Value = StyleMLineCom.strCommentLoadLineType;
                    row.Cells.AddRange(new DataGridViewCell[] { nameCell, commentCell });
                    DataGridView1.Rows.Add(row);


                }

                Dlg.Dispose();


                btRepealTypesLineSelect.Focus();

            }
        }

        private void DataGridView1_CellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // CurrentCellAddress gives the clicked cell's column as X and row as Y; only clicks on
            // a cell's content raise this event.
            y = DataGridView1.CurrentCellAddress.Y;
            x = DataGridView1.CurrentCellAddress.X;

            btOKTypesLineSelect.Enabled = true;
            // Shows OK as the default button now that a row has been chosen.
            btOKTypesLineSelect.NotifyDefault(true);

        }

        private void TypeLineSelectUI_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The Escape key code is stored as text in the resources and converted to a number
            // before comparison; the designer's KeyPreview lets the form see the key first.
            if ((int)e.KeyCode == Conversions.ToDouble(My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
        {
                Close();
            }
        }
    }
}
