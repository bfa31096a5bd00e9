/*
 * Rich edit for one table cell. Tab key-downs are announced through TabDown, typed line breaks and
 * tabs are swallowed, and a read-only editor swallows every key press. A static helper wraps plain
 * text into a minimal RTF document.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Pelvira.WinForms.Controls;

namespace Pelvira.WinForms
{
    public class TableRichEdit : NoteRichEdit
    {
        public event EventHandler TabDown;

        public TableRichEdit()
        {
            
        }

        public TableRichEdit(ContextMenuCommandsDelegate comDelegate)
            : base(comDelegate)
        {
            
        }

        public override bool PreProcessMessage(ref Message msg)
        {
            // 9 is the Tab virtual-key code; the event fires before the base processing, not
            // instead of it.
            if (msg.Msg == Util.Const.Win.WM_KEYDOWN && (int)msg.WParam == 9 && TabDown != null)
            {
                TabDown(this, new EventArgs());
            }
            return base.PreProcessMessage(ref msg);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (IsReadOnly == false)
            {
                string key = e.KeyChar.ToString();
                // \n, \r and \t are marked handled and never inserted.
                if ((key != "\n") && (key != "\r") && (key != "\t"))
                {
                    base.OnKeyPress(e);  
                    return;
                }
            }
            e.Handled = true;
        }

        public bool IsTabDownEventNull()
        {
            return TabDown == null;
        }

        /// <summary>
        /// Возвращает Соотвествующую таблице rtf.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string GetRtfByTableContent(string content)
        {
            StringBuilder resultTable = new StringBuilder(@"{\rtf1");
            resultTable.Append(@"\ansi"); 
            resultTable.Append(@"\ansicpg");
            resultTable.Append(Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage);
            resultTable.Append(@"\deff0");//шрифт по умолчанию
            resultTable.Append(@"\deflang");
            resultTable.Append(Thread.CurrentThread.CurrentCulture.KeyboardLayoutId);        
            resultTable.Append(@"\viewkind1");
            resultTable.Append(@"\uc1");
            resultTable.Append(@"\pard");
            resultTable.Append(@" ");
            resultTable.Append(content);
            resultTable.Append("}");
            return resultTable.ToString();
        }
    }
}
