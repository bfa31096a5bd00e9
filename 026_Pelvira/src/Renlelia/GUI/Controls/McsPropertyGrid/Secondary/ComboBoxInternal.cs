/*
 * A combo box that hooks the first child window of its native control, so that the child's
 * messages pass through ComboTextBox.WndProc. There, message 0x87 is answered with 0x0F without
 * reaching the base procedure, and the Return key on message 0x0100 is swallowed. The hook is
 * attached in OnHandleCreated and released in OnHandleDestroyed, so it follows each creation of
 * the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class ComboBoxInternal : ComboBox
    {
        /// <summary>
        /// NativeWindow wrapper that subclasses the combo's child window for as long as it is
        /// assigned.
        /// </summary>
        private class ComboTextBox : NativeWindow, IDisposable
        {
            private const int GW_CHILD = 5;

            [DllImport("user32", EntryPoint="GetWindow")]
            private static extern IntPtr GetWindow(IntPtr hWnd, int wCmd);

            public ComboTextBox(ComboBoxInternal comboBox)
            {
                this.m_owner = comboBox;
                // Passing 5, the value of GW_CHILD, gets the first child of the combo's window;
                // AssignHandle then routes that child's messages to WndProc.
                this.m_handle = GetWindow(comboBox.Handle, 5);
                base.AssignHandle(this.m_handle);
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 0x87)
                {
                    m.Result = new IntPtr(0x0F);
                    return;
                }
                else
                    if (m.Msg == 0x0100)
                    {
                        // Result is set before the Return check; any other key continues to the
                        // base procedure.
                        m.Result = new IntPtr(1);
                        if ((int)m.WParam == (int)Keys.Return)
                        {
                            return;
                        }
                    }
                base.WndProc(ref m);
            }

            public void Dispose()
            {
                // Detaches from the child window and drops the owner reference.
                base.ReleaseHandle();
                this.m_handle = IntPtr.Zero;
                this.m_owner = null;
            }

            private IntPtr m_handle;
            private ComboBoxInternal m_owner;
        }

        private ComboBoxInternal.ComboTextBox m_textBox;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.m_textBox = new ComboBoxInternal.ComboTextBox(this);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The hook is released before the base handles destruction of the handle.
            this.m_textBox.Dispose();
            this.m_textBox = null;
            base.OnHandleDestroyed(e);
        }
    }
}
