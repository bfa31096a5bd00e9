/*
 * Builds a sample toolbar model and shows it in a modal WPF window owned by the host application's
 * main window. McOneUI_ExampleDialog_ViewModel fills a flat list of ICommandItem in its
 * constructor, mixing plain CommandItem entries wired to its private execute/can-execute handlers,
 * null entries, a CommandWithChildren that holds its own nested list, and two CheckCommand items.
 * The list is exposed read-only as ToolbarCommands. Each dialog creates its own view model and
 * sets it as DataContext, so XAML bindings can reach ToolbarCommands.
 */
using Pelvira.Wpf.ManagedNativeBridge;
using Pelvira.Wpf.ViewModels.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Pelvira.Wpf.McOneUI
{
    // Пример ViewModel для ToolBar и/или ContextMenu:

    public class McOneUI_ExampleDialog_ViewModel : Pelvira.Wpf.ViewModels.ViewModelBase
    {
        /// <summary>
        /// ToolbarCommands yields items in the order of these Add calls. Nulls are stored as real
        /// elements, so any code that enumerates the list has to skip or handle them.
        /// </summary>
        public McOneUI_ExampleDialog_ViewModel()
        {
            m_ToolbarCommands.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_01",
                new CommandItem.ExecuteDelegate(TestCmd_01_Execute),
                new CommandItem.CanExecuteDelegate(TestCmd_01_CanExecute), 1));

            m_ToolbarCommands.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_02",
                new CommandItem.ExecuteDelegate(TestCmd_02_Execute),
                new CommandItem.CanExecuteDelegate(TestCmd_02_CanExecute), 2));

            // Сепаратор
            m_ToolbarCommands.Add(null);

            // The grouped item carries its own four children and reports itself executable only
            // while at least one of them can execute.
            m_ToolbarCommands.Add(new CommandWithChildren());

            m_ToolbarCommands.Add(null);

            // Команды:
            m_ToolbarCommands.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_03",
              new CommandItem.ExecuteDelegate(TestCmd_03_Execute),
              new CommandItem.CanExecuteDelegate(TestCmd_03_CanExecute), 3));

            m_ToolbarCommands.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_04",
              new CommandItem.ExecuteDelegate(TestCmd_04_Execute),
              new CommandItem.CanExecuteDelegate(TestCmd_04_CanExecute), 4));


            // Сепаратор
            m_ToolbarCommands.Add(null);

            // Чекбоксы:
            m_ToolbarCommands.Add(new CheckCommand(true));
            // The two check items differ only in their initial IsEnabled value.
            m_ToolbarCommands.Add(new CheckCommand(false));

        }

        /// <summary>
        /// Filled only in the constructor. The property returns this same List typed as
        /// IEnumerable, so callers cannot add to it without a cast.
        /// </summary>
        private List<ICommandItem> m_ToolbarCommands = new List<ICommandItem>();
        public IEnumerable<ICommandItem> ToolbarCommands { get { return m_ToolbarCommands; } }

        #region Commands

        /// <summary>
        /// Every Execute handler here is empty. The CanExecute handlers return fixed values, so 01
        /// and 03 report enabled and 02 and 04 report disabled.
        /// </summary>
        private void TestCmd_01_Execute(object parameter)
        {
        }

        private bool TestCmd_01_CanExecute(object parameter)
        {
            return true;
        }

        private void TestCmd_02_Execute(object parameter)
        {
        }

        private bool TestCmd_02_CanExecute(object parameter)
        {
            return false;
        }

        private void TestCmd_03_Execute(object parameter)
        {
        }

        private bool TestCmd_03_CanExecute(object parameter)
        {
            return true;
        }

        private void TestCmd_04_Execute(object parameter)
        {
        }

        private bool TestCmd_04_CanExecute(object parameter)
        {
            return false;
        }


        #endregion

        /// <summary>
        /// A command item whose Children come from its own ObservableCollection, filled once in the
        /// constructor with four handler-backed items and a null between the second and third.
        /// </summary>
        public class CommandWithChildren : CommandItem
        {
            private ObservableCollection<ICommandItem> m_children = new ObservableCollection<ICommandItem>();

            public CommandWithChildren()
                :base("ComandWithChildren", 5)
            {
                m_children.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_11",
                new CommandItem.ExecuteDelegate(TestCmd_11_Execute),
                new CommandItem.CanExecuteDelegate(TestCmd_11_CanExecute), 1));

                m_children.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_12",
                    new CommandItem.ExecuteDelegate(TestCmd_12_Execute),
                    new CommandItem.CanExecuteDelegate(TestCmd_12_CanExecute), 2));

                // Сепаратор
                m_children.Add(null);

                // Команды:
                m_children.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_13",
                  new CommandItem.ExecuteDelegate(TestCmd_13_Execute),
                  new CommandItem.CanExecuteDelegate(TestCmd_13_CanExecute), 3));

                m_children.Add(new Pelvira.Wpf.ViewModels.Commands.CommandItem("TestCmd_14",
                  new CommandItem.ExecuteDelegate(TestCmd_14_Execute),
                  new CommandItem.CanExecuteDelegate(TestCmd_14_CanExecute), 4));
            }

            public override IEnumerable<ICommandItem> Children
            {
                get
                {
                    return m_children;
                }
            }

            /// <summary>
            /// Returns true as soon as one non-null child answers true, skipping null entries. An
            /// empty or all-null list gives false. With the children built below, TestCmd_11
            /// already returns true, so the loop stops at the first element.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                if (m_children == null)
                    return false;

                foreach (var c in m_children)
                    if (c != null && c.CanExecute(parameter))
                        return true;

                return false;
            }

            #region Commands

            /// <summary>
            /// Same pattern as the outer handlers: 11 and 13 report enabled, 12 and 14 report
            /// disabled, and every execution does nothing.
            /// </summary>
            private void TestCmd_11_Execute(object parameter)
            {
            }

            private bool TestCmd_11_CanExecute(object parameter)
            {
                return true;
            }

            private void TestCmd_12_Execute(object parameter)
            {
            }

            private bool TestCmd_12_CanExecute(object parameter)
            {
                return false;
            }

            private void TestCmd_13_Execute(object parameter)
            {
            }

            private bool TestCmd_13_CanExecute(object parameter)
            {
                return true;
            }

            private void TestCmd_14_Execute(object parameter)
            {
            }

            private bool TestCmd_14_CanExecute(object parameter)
            {
                return false;
            }
            #endregion

        }

        /// <summary>
        /// A checkable item whose enabled state is fixed when it is constructed. Execute only
        /// forwards to the base implementation.
        /// </summary>
        public class CheckCommand : CommandItem
        {
            public CheckCommand(bool bIsEnabled)
                : base("CheckCommand", 6)
            {
                this.IsCheckable = true;
                this.IsEnabled = bIsEnabled;
            }
            public override void Execute(object parameter)
            {
                base.Execute(parameter);
            }
        }
    }

    /// <summary>
    /// Interaction logic for McOneUI_ExampleDialog.xaml
    /// </summary>
    public partial class McOneUI_ExampleDialog : McWindow
    {
        /// <summary>
        /// Команда запуска окна из регистрации
        /// </summary>
        public static void cmd_RunDialog()
        {
            // The host's main window handle becomes the owner. ShowDialog blocks until the window
            // closes.
            IntPtr parent = Pelvira.AplicationServices.McContext.MainWindowHandle;
            var wnd = new McOneUI_ExampleDialog(parent);
            wnd.ShowDialog();
        }

        /// <summary>
        /// Created by the field initializer before the constructor body runs, so it already exists
        /// when it is assigned to DataContext.
        /// </summary>
        McOneUI_ExampleDialog_ViewModel m_ViewModel = new McOneUI_ExampleDialog_ViewModel();

        public McOneUI_ExampleDialog(System.IntPtr parentHandle)
        {
            // The XAML is loaded first, and ownership and DataContext are set afterwards on the
            // built window. The parent is a native handle rather than a WPF Window, so ownership
            // goes through WindowInteropHelper.
            InitializeComponent();

            // Установка AutoCADовского родительского окна и привязка ViewModel к DataContext:
            new System.Windows.Interop.WindowInteropHelper(this).Owner = parentHandle;
            this.DataContext = m_ViewModel;
        }
    }
}
