/*
 * Window for an implementation, shown over a native owner with an ImplementationDialog_ViewModel
 * as its data context. Its title carries the model's performance index. The parameterless
 * constructor only loads the XAML and sets none of this.
 */
using System;
using System.Windows;
using McSpec.ViewModels;
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;
using McSpec.Resources;

namespace McSpec
{
    /// <summary>
    /// ImplementationWindow.xaml
    /// </summary>
    public partial class ImplementationWindow : McWindow
    {
        protected override WindowPersistedParameters PersistedParameters
        {
            get { return WindowPersistedParameters.Position | WindowPersistedParameters.Size; }
        }

        public ImplementationWindow()
        {
            InitializeComponent();
        }

        public ImplementationWindow(IntPtr handle, ImplementationDialog_ViewModel model)
        {
            InitializeComponent();
            // устанавливаем владельца окна
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            helper.Owner = handle;
            // устанавливаем контекст данных
            DataContext = model;

            Loaded += McWindow.CommonWindow_Loaded;

            string strTitle = Strings.Implementation;
            if (model != null)
            {
                strTitle += " ";
                // D2 pads the index to at least two digits, so an index of 3 adds " 03" to the
                // title and 12 adds " 12"; with a null model the title is just the resource
                // string.
                strTitle += model.PerformanceIndex.ToString("D2");
            }
            Title = strTitle;
        }
    }
}
