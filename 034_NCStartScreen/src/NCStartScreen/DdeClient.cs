/*
 * Wraps the Windows DDEML client API from user32.dll. Initialize registers a DDE instance whose id
 * is kept in idInst, and Connect opens a conversation with the server and topic given to the
 * constructor. Disconnect and UnInitialize release them in reverse order. An idInst of zero means
 * not initialized, and Connect initializes on demand. Dispose calls UnInitialize, which
 * disconnects first, so a single Dispose releases both the conversation and the instance.
 */
using System;
using System.Runtime.InteropServices;

namespace NCStartScreen
{
    // Реализация протоколов обмена данными по DDE http://support.microsoft.com/kb/104381/ru
    public partial class DdeClient : IDisposable
    {
        /// <summary>
        /// The signature DDEML expects for the instance callback; DdeCallback is the only
        /// implementation here.
        /// </summary>
        public delegate IntPtr PfnCallback(uint uType, uint uFmt, IntPtr hConv,
            IntPtr hsz1, IntPtr hsz2, IntPtr hData, IntPtr dwData1, IntPtr dwData2);

        /// <summary>
        /// Code page 1200 makes DdeCreateStringHandle treat strings as UTF-16, matching
        /// CharSet.Unicode.
        /// </summary>
        public const int CP_WINUNICODE = 1200;

        //Instance

        uint idInst = 0;
        /// <summary>
        /// Conversation handle returned by DdeConnect; IntPtr.Zero while no conversation is open.
        /// </summary>
        IntPtr hConv = IntPtr.Zero;
        PfnCallback callback;

        //Flags

        public const uint APPCMD_CLIENTONLY = 0x00000010;
        public const uint APPCLASS_STANDARD = 0x00000000;
        public const uint DMLERR_NO_ERROR = 0x00000000;
        public const uint CF_TEXT = 1;

        public const uint XCLASS_FLAGS = 0x00004000;
        /// <summary>
        /// The transaction type is 0x0050 combined with XCLASS_FLAGS, which gives 0x4050.
        /// </summary>
        public const uint XTYP_EXECUTE = 0x0050 | XCLASS_FLAGS;

        //DLL Import

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint DdeInitialize(ref uint pidInst,
            PfnCallback pfnCallback, uint afCmd, uint ulRes);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool DdeUninitialize(uint idInst);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr DdeConnect(uint idInst, IntPtr hszService, IntPtr hszTopic, IntPtr pCC);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool DdeDisconnect(IntPtr hConv);

        /// <summary>
        /// LPTStr together with CharSet.Unicode passes the string as UTF-16.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr DdeCreateStringHandle(
            uint idInst, [MarshalAs(UnmanagedType.LPTStr)] String psz, int iCodePage);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool DdeFreeStringHandle(uint idInst, IntPtr hsz);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr DdeClientTransaction(Byte[] pData, uint cbData,
           IntPtr hConv, IntPtr hszItem, uint wFmt, uint wType, uint dwTimeout, ref uint pdwResult);

        string server;
        string topic;

        /// <summary>
        /// Only stores the names; no DDE call is made until Initialize or Connect.
        /// </summary>
        public DdeClient(string server, string topic)
        {
            this.server = server;
            this.topic = topic;
        }

        public void Dispose()
        {
            UnInitialize();
        }

        //External

        public bool IsInitialised
        {
            get
            {
                return idInst != 0;
            }
        }

        /// <summary>
        /// Does nothing when already initialized. On any error code from DdeInitialize, idInst is
        /// forced back to zero so that IsInitialised stays false. afCmd 0 equals APPCLASS_STANDARD.
        /// </summary>
        public bool Initialize()
        {
            if (!IsInitialised)
            {
                hConv = IntPtr.Zero;
                // The callback delegate is kept in a field so that it is not garbage collected
                // while DDEML can still call it.
                callback = new PfnCallback(DdeCallback);
                if (DdeInitialize(ref idInst, callback, 0, 0) != DMLERR_NO_ERROR)
                    idInst = 0;
            }
            return IsInitialised;
        }

        /// <summary>
        /// idInst is cleared only when DdeUninitialize succeeds, so after a failed call the
        /// instance is still reported as initialized and a later call can try again.
        /// </summary>
        public bool UnInitialize()
        {
            if (IsInitialised)
            {
                Disconnect();
                if (DdeUninitialize(idInst))
                    idInst = 0;
            }
            return !IsInitialised;
        }

        /// <summary>
        /// The string handles exist only for the DdeConnect call and are freed right after it,
        /// whether or not a conversation was opened. Exceptions from the interop calls are
        /// swallowed, and the result is read from IsConnected.
        /// </summary>
        public bool Connect()
        {
            if (!IsInitialised) Initialize();

            if (IsInitialised && !IsConnected)
            {
                {
                    try
                    {
                        IntPtr hszServer = DdeCreateStringHandle(idInst, server, CP_WINUNICODE);
                        IntPtr hszTopic = DdeCreateStringHandle(idInst, topic, CP_WINUNICODE);

                        hConv = DdeConnect(idInst, hszServer, hszTopic, IntPtr.Zero);

                        DdeFreeStringHandle(idInst, hszServer);
                        DdeFreeStringHandle(idInst, hszTopic);
                    }
                    catch
                    {
                    }

                }
            }
            return IsConnected;
        }

        /// <summary>
        /// hConv is reset only when DdeDisconnect succeeds; new IntPtr() is the zero handle.
        /// </summary>
        public bool Disconnect()
        {
            if (IsConnected)
                if (DdeDisconnect(hConv))
                {
                    hConv = new IntPtr();
                }
            return !IsConnected;
        }

        /// <summary>
        /// Returns IntPtr.Zero for every notification, whatever its type.
        /// </summary>
        IntPtr DdeCallback(uint uType, uint uFmt, IntPtr hConv,
            IntPtr hsz1, IntPtr hsz2, IntPtr hData, IntPtr dwData1, IntPtr dwData2)
        {
            return IntPtr.Zero;
        }
    }
}
