/*
 * Builds a fixed toolbar model: plain commands, a command with its own submenu, two checkable
 * commands and null entries between groups. Every execute handler does nothing and each
 * can-execute returns a constant, so both enabled and disabled states appear. The submenu parent
 * counts as runnable when any of its children is.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Pelvira;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.McOneUI
{
    public class McOneUI_ExampleDialog_ViewModel
      : ViewModelBase
    {
        public McOneUI_ExampleDialog_ViewModel()
        {
            // Items appear in ToolbarCommands in the order they are added here; the nulls are kept
            // as real entries, so whatever enumerates ToolbarCommands has to handle null items.
            m_ToolbarCommands.Add(new CommandItem("TestCmd_01", TestCmd_01_Execute, TestCmd_01_CanExecute, 1));
            m_ToolbarCommands.Add(new CommandItem("TestCmd_02", TestCmd_02_Execute, TestCmd_02_CanExecute, 2));
            m_ToolbarCommands.Add(null);
            m_ToolbarCommands.Add(new CommandWithChildren());
            m_ToolbarCommands.Add(null);
            m_ToolbarCommands.Add(new CommandItem("TestCmd_03", TestCmd_03_Execute, TestCmd_03_CanExecute, 3));
            m_ToolbarCommands.Add(new CommandItem("TestCmd_04", TestCmd_04_Execute, TestCmd_04_CanExecute, 4));
            m_ToolbarCommands.Add(null);
            m_ToolbarCommands.Add(new CheckCommand(true));
            m_ToolbarCommands.Add(new CheckCommand(false));
        }

        /// <summary>
        /// Exposes the list as a plain sequence; because it is a List, items added after
        /// construction raise no collection-change notification.
        /// </summary>
        public IEnumerable<ICommandItem> ToolbarCommands
        {
            get { return m_ToolbarCommands; }
        }

        // Список команд
        List<ICommandItem> m_ToolbarCommands = new List<ICommandItem>();
    
        // Реализация команд
        void TestCmd_01_Execute(object parameter) { }
        /// <summary>
        /// TestCmd_01 and TestCmd_03 always allow execution; TestCmd_02 and TestCmd_04 never do.
        /// </summary>
        bool TestCmd_01_CanExecute(object parameter) { return true; }

        void TestCmd_02_Execute(object parameter) { }
        bool TestCmd_02_CanExecute(object parameter) { return false; }

        void TestCmd_03_Execute(object parameter) { }
        bool TestCmd_03_CanExecute(object parameter) { return true; }

        void TestCmd_04_Execute(object parameter) { }
        bool TestCmd_04_CanExecute(object parameter) { return false; }

        // Команда с подменю
        public class CommandWithChildren
              : CommandItem
        {
            /// <summary>
            /// m_children already exists here because field initializers run before the constructor
            /// body.
            /// </summary>
            public CommandWithChildren()
              : base("ComandWithChildren", 5)
            {
                m_children.Add(new CommandItem("TestCmd_11", TestCmd_11_Execute, TestCmd_11_CanExecute, 1));
                m_children.Add(new CommandItem("TestCmd_12", TestCmd_12_Execute, TestCmd_12_CanExecute, 2));
                m_children.Add(null);
                m_children.Add(new CommandItem("TestCmd_13", TestCmd_13_Execute, TestCmd_13_CanExecute, 3));
                m_children.Add(new CommandItem("TestCmd_14", TestCmd_14_Execute, TestCmd_14_CanExecute, 4));
            }

            public override IEnumerable<ICommandItem> Children
            {
                get { return m_children; }
            }

            /// <summary>
            /// Enabled when at least one non-null child can execute: TestCmd_11 returns true, so
            /// the loop stops at the first child and returns true; with no runnable child, or only
            /// nulls, it returns false.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                if (m_children == null)
                {
                    return false;
                }

                foreach (ICommandItem item in m_children)
                {
                    if ((item != null) && (item.CanExecute(parameter)))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// An ObservableCollection, so changes to the submenu raise collection-change
            /// notifications.
            /// </summary>
            ObservableCollection<ICommandItem> m_children = new ObservableCollection<ICommandItem>();

            void TestCmd_11_Execute(object parameter) { }
            bool TestCmd_11_CanExecute(object parameter) { return true; }

            void TestCmd_12_Execute(object parameter) { }
            bool TestCmd_12_CanExecute(object parameter) { return false; }

            void TestCmd_13_Execute(object parameter) { }
            bool TestCmd_13_CanExecute(object parameter) { return true; }

            void TestCmd_14_Execute(object parameter) { }
            bool TestCmd_14_CanExecute(object parameter) { return false; }
        }

        // Команда с CheckBox
        public class CheckCommand
              : CommandItem
        {
            /// <summary>
            /// Marks the item checkable and sets IsEnabled from the argument; the toolbar list adds
            /// one enabled and one disabled instance.
            /// </summary>
            public CheckCommand(bool bIsEnabled)
              : base("CheckCommand", 6)
            {
                IsCheckable = true;
                IsEnabled = bIsEnabled;
            }

            /// <summary>
            /// Only forwards to CommandItem.Execute, so what happens on execution is decided by the
            /// base class.
            /// </summary>
            public override void Execute(object parameter)
            {
                base.Execute(parameter);
            }
        }

    }
}
