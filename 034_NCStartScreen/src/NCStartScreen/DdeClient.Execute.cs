using System;
using System.Text;

namespace NCStartScreen
{
    // The conversation half of DdeClient: its state and the execute transaction sent to the application.
    public partial class DdeClient
    {
        public bool IsConnected
        {
            get { return hConv != IntPtr.Zero; }
        }

        /// <summary>
        /// Sends a command string such as "&lt;NewDocument&gt;" to the connected server and waits
        /// up to timeout ms. False when not connected or the server refuses it.
        /// </summary>
        public bool Execute(string command, int timeout)
        {
            if (!IsConnected)
                return false;
            byte[] data = Encoding.Unicode.GetBytes(command + "\0");
            uint result = 0;
            return DdeClientTransaction(data, (uint)data.Length, hConv, IntPtr.Zero, CF_TEXT, XTYP_EXECUTE, (uint)timeout, ref result) != IntPtr.Zero;
        }
    }
}
