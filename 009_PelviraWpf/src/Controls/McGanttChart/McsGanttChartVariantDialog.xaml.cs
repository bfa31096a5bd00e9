/*
 * Modal WPF window for editing a list of variants in a data grid, bound to a view model passed in
 * by the caller. Two grid events steer cell editing. When a cell starts editing, its text box gets
 * focus, and a date picker commits as soon as a date is picked. When editing ends, the text is
 * checked for a unique variant name, and the edit is cancelled otherwise. OK closes the window
 * with a true result.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Interaction logic for McVariantsDialogView.xaml
    /// </summary>
    public partial class McsGanttChartVariantDialog : Window
    {
        /// <summary>
        /// Images are fetched once through McImageService by numeric id and shared by all
        /// instances.
        /// </summary>
        public static readonly System.Windows.Media.ImageSource EraseButtonImage =
            McImageService.GetCommonImage(478);

        public static readonly System.Windows.Media.ImageSource AddButtonImage =
            McImageService.GetCommonImage(477);

        /// <summary>
        /// Set while CellEditEnding itself calls CancelEdit, which raises CellEditEnding again; the
        /// flag makes that nested call return at once.
        /// </summary>
        private bool _isManualEndEdit = false;

        public McsGanttChartVariantDialog()
        {
            try
            {
                // A failure inside InitializeComponent is logged and swallowed, so construction
                // continues.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        //Описание основного конструктора
        public McsGanttChartVariantDialog(IntPtr handle, INotifyPropertyChanged viewModel)
            : this()
        {
            // The owner is a native handle, so the dialog stays above a parent window that is not
            // WPF.
            new WindowInteropHelper(this).Owner = handle;
            DataContext = viewModel;

            Loaded += (sender, args) =>
            {
                this.RemoveMaxMinButtons();
                OkButton.Content = OkButton.Content.ToString().ToUpper();
                return;
            };
        }

        /// <summary>
        /// Null when the data context passed in is not a McVariantsDialogViewModel, since the
        /// constructor accepts any INotifyPropertyChanged.
        /// </summary>
        public McVariantsDialogViewModel ViewModel => DataContext as McVariantsDialogViewModel;

        //Проверка уникальности имени варианта
        private bool IsUniqueVariantName(string newVariantName)
        {
            if (string.IsNullOrEmpty(newVariantName) || (ViewModel == null))
            {
                return false;
            }
            else
            {
                // Names compare case-insensitively in the current culture, so a new name plan A
                // clashes with an existing Plan a and the method returns false.
                int cnt = ViewModel.Variants.Count((item) => string.Compare(item.Name, newVariantName, StringComparison.CurrentCultureIgnoreCase) == 0);
                return (cnt == 0);
            }
        }



        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }


        private void VariantsDataGrid_OnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs eventArgs)
        {
            var datePicker = eventArgs.EditingElement.FindVisualChild<DatePicker>();
            if (datePicker != null)
            {
                datePicker.SelectedDateChanged += DatePickerOnSelectedDateChanged;
            }

            var editTextBox = eventArgs.EditingElement as TextBox ?? eventArgs.EditingElement.FindVisualChild<TextBox>();
            if (editTextBox != null)
            {
                editTextBox.GotFocus += (s, e) => { editTextBox.SelectAll(); };
                editTextBox.Focus();
            }
        }

        private void DatePickerOnSelectedDateChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Committing the cell as soon as a date is picked saves the date without the user
            // having to leave the cell.
            VariantsDataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
        }

        private void VariantsDataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs eventArgs)
        {
            if (_isManualEndEdit)
            {
                return;
            }

            var datePicker = eventArgs.EditingElement.FindVisualChild<DatePicker>();
            if (datePicker != null)
            {
                // The handler attached while the edit was prepared is detached here, so a reused
                // picker does not gather duplicate handlers.
                datePicker.SelectedDateChanged -= DatePickerOnSelectedDateChanged;
            }

            try
            {
                _isManualEndEdit = true;
                var editTextBox = eventArgs.EditingElement as TextBox ??
                                  eventArgs.EditingElement.FindVisualChild<TextBox>();
                // Any edit whose element holds no TextBox, or whose text is empty or matches an
                // existing variant name, is cancelled.
                if (editTextBox == null || !IsUniqueVariantName(editTextBox.Text))
                {
                    VariantsDataGrid.CancelEdit();
                    return;
                }

            }
            finally
            {
                _isManualEndEdit = false;
            }
        }

    }
}
