/*
 * Shows a modal dialog bound to an example view model; cmd_RunDialog creates it owned by the main
 * window handle from McContext and blocks until it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.McOneUI
{
    public partial class McOneUI_ExampleDialog
      : McWindow
    {
        public McOneUI_ExampleDialog(IntPtr parentHandle)
        {
            InitializeComponent();

            // The parent is known only as a native handle, so ownership is set through
            // WindowInteropHelper rather than the window's Owner property.
            new WindowInteropHelper(this).Owner = parentHandle;

            this.DataContext = m_ViewModel;
        }

         McOneUI_ExampleDialog_ViewModel m_ViewModel = new McOneUI_ExampleDialog_ViewModel();

        // команды окна.
        public static void cmd_RunDialog()
        {
            // Запуск диалога
            McOneUI_ExampleDialog dialog = new McOneUI_ExampleDialog(McContext.MainWindowHandle);
            dialog.ShowDialog();
        }

    }
}
