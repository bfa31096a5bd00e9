/*
 * Registers the plug-in's CAD commands. INTERFACE and INTERFACE_QUICK_LAUNCH open the modal main
 * editor window, and INTERFACE_APPEND_PARTIAL attaches a chosen .cfg file to the user's
 * configuration. TOOLPALETTESCUSTOMIZEMANAGER opens a modeless palette customizer hosted in an
 * HwndSource. Each window path registers WindowStack in SimpleIoc.Default before any window is
 * built, because WindowBase takes the stack from that container, and resets the container once the
 * window is gone. The customizer is torn down when its hook receives the registered
 * WM_TC_PALETTE_CLOSED message. Static helpers print messages and exception chains to the active
 * document's command line and evaluate conditions without throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Ioc;
using HostMgd.EditorInput;
using HostMgd.Native;
using Microsoft.Win32;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Properties;
using VelveNix.Views;
using VelveNix.Views.ToolPalette;
using Teigha.Runtime;
using AcApp = HostMgd.ApplicationServices.Application;
using CadApp = HostMgd.ApplicationServices.Application;

namespace VelveNix
{
    public class VelveNixMain
    {
        /// <summary>
        /// Hosts the tool palette customizer. It is set on each TOOLPALETTESCUSTOMIZEMANAGER call
        /// and disposed by WndProc when the close message arrives.
        /// </summary>
        private HwndSource _source;

        /// <summary>
        /// Message ID that RegisterWindowMessage returns for WM_TC_PALETTE_CLOSED; WndProc compares
        /// each incoming message with it.
        /// </summary>
        private uint _message;

        #region Методы

        /// <summary>
        ///     Интерфейс.
        /// </summary>
        [CommandMethod("INTERFACE")]
        public void TemplateCustomizator()
        {
            try
            {
                // Must run before MainWindow is constructed, because WindowBase's constructor
                // fetches WindowStack from this container, so every window of this session shares
                // one stack.
                SimpleIoc.Default.Register<WindowStack>();
                var mw = new MainWindow();
                new WindowInteropHelper(mw).Owner = AcApp.MainWindow.Handle;
                mw.ShowDialog();
                // Runs after the modal dialog returns, clearing the registration so the next
                // command starts with an empty container.
                SimpleIoc.Default.Reset();
            }
            catch (System.Exception ex)
            {
                // Prints any exception and its inner exceptions to the command line instead of
                // letting it escape the command.
                PrintException(ex);
            }
        }

        /// <summary>
        ///     Добавить cfg-файл как подключаемый к текущему файлу интерфейса.
        /// </summary>
        [CommandMethod("INTERFACE_APPEND_PARTIAL")]
        public void AppendPartial()
        {
            var cui = Utils.UserCfgName;
            // Stops before any file dialog when the user configuration path is empty or the file
            // does not exist.
            if (string.IsNullOrEmpty(cui) || !File.Exists(cui))
            {
                System.Windows.MessageBox.Show(Resources.Message_FileNotFound,
                    Resources.MessageBox_Warning);
            }
            else
            {
                var ofd = new OpenFileDialog {Filter = "CFG Files (*.cfg)|*.cfg", RestoreDirectory = true};
                var dialogResult = ofd.ShowDialog();
                if (dialogResult == true)
                {
                    // The chosen file is added as a loaded object to Includes and also recorded by
                    // path through AddInclude, then the user configuration is saved.
                    var config = ConfigurationFile.Load(cui);
                    var include = ConfigurationFile.Load(ofd.FileName);
                    config.Includes.Add(include);
                    config.AddInclude(ofd.FileName);
                    config.Save(null, false);
                    System.Windows.MessageBox.Show(Resources.Message_SaveChanges,
                        Resources.MessageBox_Warning);
                }
            }
        }

        [CommandMethod("INTERFACE_QUICK_LAUNCH")]
        public void QuickLaunch()
        {
            var ed = CadApp.DocumentManager.MdiActiveDocument.Editor;
            // The prompt is formatted with nine tab names; the accepted range is 0 to 8.
            var intResult = ed.GetInteger(string.Format(Resources.Message_EnterTabNumber,
                Resources.TabItem_Ribbon, Resources.TabItem_MainMenus, Resources.TabItem_Toolbars,
                Resources.TabItem_Statusbar, Resources.TabItem_PopupMenus, Resources.TabItem_Accelerators,
                Resources.TabItem_ObjectActions, Resources.TabItem_RolloverTooltips, Resources.TabItem_Aliases));
            
            if (intResult.Status == PromptStatus.OK)
            {
                // An out-of-range number gets one retry. For example, 9 re-prompts, and a second 9
                // prints the invalid-tab message and ends the command.
                if ((intResult.Value < 0) || (intResult.Value > 8))
                {
                    intResult = ed.GetInteger(Resources.Message_EnterNumber);
                    if (intResult.Status == PromptStatus.Cancel)
                    {
                        return;
                    }
                    if ((intResult.Value < 0) || (intResult.Value > 8))
                    {
                        ed.WriteMessage(Resources.Message_InvalidTabNumber);
                        return;
                    }
                }
                // Tabs 5 to 8 open without an item. Tabs 0 to 4 first ask for an item uid, trimmed
                // of surrounding whitespace, and a cancelled uid prompt opens nothing; entering 2
                // and then " ID_Item " opens tab 2 with "ID_Item".
                if ((intResult.Value == 5) || (intResult.Value == 6) || (intResult.Value == 7) || (intResult.Value == 8))
                {
                    ShowDialog(intResult.Value, string.Empty);
                }
                else
                {
                    var strResult = ed.GetString(Resources.Message_EnterUid);
                    if (strResult.Status == PromptStatus.OK)
                    {
                        ShowDialog(intResult.Value, strResult.StringResult.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same register, show and reset sequence as INTERFACE, but opens the window on
        /// the given tab and item.
        /// </summary>
        private void ShowDialog(int tabIndex, string uid)
        {
            SimpleIoc.Default.Register<WindowStack>();
            var mw = new MainWindow(tabIndex, uid);
            new WindowInteropHelper(mw).Owner = AcApp.MainWindow.Handle;
            mw.ShowDialog();
            SimpleIoc.Default.Reset();
        }

        /// <summary>
        ///     Менеджер коллекций.
        /// </summary>
        [CommandMethod("TOOLPALETTESCUSTOMIZEMANAGER")]
        public void ToolPaletteCustomizeManager()
        {
            try
            {
                SimpleIoc.Default.Register<WindowStack>();
                // Stored so that WndProc can recognise the close notification for this window.
                _message = NativeMethods.RegisterWindowMessage("WM_TC_PALETTE_CLOSED");
                // Creates a plain Win32 window owned by the CAD main window, placed at 300,200 and
                // sized 300 by 500, with caption, system menu and sizing frame; the WPF content is
                // attached to it below.
                var hsp = new HwndSourceParameters(Resources.Window_ToolPaletteCustomizer)
                {
                    PositionX = 300,
                    PositionY = 200,
                    Width = 300,
                    Height = 500,
                    ParentWindow = AcApp.MainWindow.Handle,
                    WindowStyle = unchecked((int)(EXT.WS_OVERLAPPED | EXT.WS_CAPTION | EXT.WS_SYSMENU | EXT.WS_THICKFRAME))
                };
                _source = new HwndSource(hsp);
                // The hook must be attached before the window can receive the close message.
                _source.AddHook(WndProc);
                var win = new ToolPaletteCustomizerWindow(_source);
                _source.RootVisual = win.RootGrid;
                // The handler removes itself when the source is disposed, so it runs once per
                // source. It resets the container here because this window is modeless and the
                // command returns immediately.
                EventHandler disposedHandler = null;
                disposedHandler = (s, e) =>
                {
                    _source.Disposed -= disposedHandler;
                    SimpleIoc.Default.Reset();
                };
                _source.Disposed += disposedHandler;
                NativeMethods.BringWindowToTop(_source.Handle);
                // Sends WM_TC_CUSTOMIZE synchronously through SendMessage to every child window of
                // the CAD main window found by GetAllChildHandles.
                var customizeMsg = NativeMethods.RegisterWindowMessage("WM_TC_CUSTOMIZE");
                foreach (var item in GetAllChildHandles(AcApp.MainWindow.Handle))
                    NativeMethods.SendMessage(item, customizeMsg, IntPtr.Zero, IntPtr.Zero);
            }
            catch (System.Exception ex)
            {
                PrintException(ex);
            }
        }

        /// <summary>
        /// Обработчик сообщений
        /// </summary>
        /// <param name="hwnd">Идентификатор окна.</param>
        /// <param name="msg">Идентификатор сообщения. Для получения дополнительной информации см. список сообщений <see href="https://docs.microsoft.com/en-us/windows/win32/winmsg/about-messages-and-message-queues">по ссылке</see> </param>
        /// <param name="wParam">Дополнительная информация о сообщении. Содержимое этого параметра зависит от значения параметра msg </param>
        /// <param name="lParam">Дополнительная информация о сообщении. Содержимое этого параметра зависит от значения параметра msg </param>
        /// <param name="handled">Устанавливает значение, указывающее, необходимо ли обрабатывать это сообщение.</param>
        /// <returns></returns>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Reacts only to the registered close message. The hook returns zero and leaves
            // handled unset, so every message, including this one, continues to default
            // processing.
            if (msg == _message)
            {
                // Disposing the source destroys the customizer window and raises Disposed, whose
                // handler also resets the container.
                _source.Dispose();
                SimpleIoc.Default.Reset();
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Возвращает список всх дочерних окон.
        /// </summary>
        /// <param name="hWnd">Идентификатор родительского окна.</param>
        public List<IntPtr> GetAllChildHandles(IntPtr hWnd)
        {
            // The list reaches native code as a GCHandle pointer in lParam. EnumChildWindows calls
            // EnumWindow synchronously for each child, and the handle is freed in finally only
            // after enumeration ends, so the list stays reachable throughout.
            var result = new List<IntPtr>();
            var listHandle = GCHandle.Alloc(result);
            var pointerChildHandlesList = GCHandle.ToIntPtr(listHandle);
            try
            {
                // Holding the delegate in a local keeps it alive for the duration of the native
                // call.
                NativeMethods.WindowEnumProc childProc = EnumWindow;
                NativeMethods.EnumChildWindows(hWnd, childProc, pointerChildHandlesList);
            }
            finally
            {
                listHandle.Free();
            }

            return result;
        }

        private bool EnumWindow(IntPtr hWnd, IntPtr lParam)
        {
            // Recovers the list from lParam. Returning false stops enumeration if the target is
            // not a List<IntPtr>; returning true moves on to the next child.
            var gcChildhandlesList = GCHandle.FromIntPtr(lParam);
            if (!(gcChildhandlesList.Target is List<IntPtr> childHandles))
            {
                return false;
            }

            childHandles.Add(hWnd);
            return true;
        }

        internal static void PrintMessage(string message)
        {
            var ed = CadApp.DocumentManager.MdiActiveDocument.Editor;
            // Each % is doubled, so "50%" is sent as "50%%" and WriteMessage prints a literal
            // percent sign. A null message prints only the line break.
            ed.WriteMessage("\r\n" + message?.Replace("%", "%%")); 
        }
        
        internal static void PrintDebugMessage(string message)
        {
        }

        internal static void PrintException(System.Exception ex)
        {
            // Walks the InnerException chain from outermost to innermost, printing the message and
            // source of each, and stops at null.
            while (true)
            {
                if (ex == null)
                {
                    return;
                }

                PrintMessage("Message: " + ex.Message);
                PrintMessage("Source: " + ex.Source);
                ex = ex.InnerException;
            }
        }

        internal static bool EvaluateCondition(string condition) {
            try {
                // Any exception from evaluation is printed and treated as false, so callers always
                // get a boolean.
                var r = Utils.EvaluateCondition(condition);
                PrintDebugMessage(condition + " = " + r.ToString());
                return r;
            }
            catch (System.Exception ex)
            {
                PrintMessage("Fail evaluate condition " + condition);
                PrintMessage(ex.Message);
                return false;
            }
        }

        #endregion

    }
}
