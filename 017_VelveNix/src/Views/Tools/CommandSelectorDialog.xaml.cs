/*
 * Modal picker that lists commands from a given CustomizationFile through
 * CommandSelectorViewModel. Selecting a list item copies it into two dependency properties, which
 * callers read after ShowDialog returns true from OK.
 */
using System.Windows;
using System.Windows.Controls;
using VelveNix.Models;
using VelveNix.ViewModels.Tools;

namespace VelveNix.Views.Tools
{
    /// <summary>
    /// Логика взаимодействия для CommandSelectorDialog.xaml
    /// </summary>
    internal partial class CommandSelectorDialog : WindowBase
    {
        /// <summary>
        /// Intername of the current selection, or an empty string when nothing is selected; as a
        /// dependency property, it can be the target of XAML bindings.
        /// </summary>
        public static readonly DependencyProperty SelectedCommandInternameProperty = DependencyProperty.Register(
            "SelectedCommandIntername", typeof(string), typeof(CommandSelectorDialog), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty SelectedCommandProperty = DependencyProperty.Register(
            "SelectedCommand", typeof(CommandViewModel), typeof(CommandSelectorDialog), new PropertyMetadata(default(CommandViewModel)));

        public CommandSelectorDialog(CustomizationFile file)
        {
            InitializeComponent();
            DataContext = new CommandSelectorViewModel(file);
        }

        public string SelectedCommandIntername
        {
            get { return (string) GetValue(SelectedCommandInternameProperty); }
            set { SetValue(SelectedCommandInternameProperty, value); }
        }

        public CommandViewModel SelectedCommand
        {
            get { return (CommandViewModel) GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }

        private void FilterTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // An empty filter becomes "*" when the box gets focus; text the user has already typed
            // is kept.
            var tbx = sender as TextBox;
            if (tbx != null)
                if (string.IsNullOrEmpty(tbx.Text))
                    tbx.Text = "*";
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is used and scrolled into view. Deselection clears both
            // properties, so a caller reading them after OK sees an empty string and null.
            if (e.AddedItems.Count > 0)
            {
                var added = (CommandViewModel) e.AddedItems[0];
                SelectedCommandIntername = added.Intername;
                SelectedCommand = added;
                ToolListBox.ScrollIntoView(added);
            }
            else
            {
                SelectedCommandIntername = string.Empty;
                SelectedCommand = null;
            }
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
