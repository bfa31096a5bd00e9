/*
 * A dialog window built from its XAML. The second constructor makes a native window handle its
 * owner, sets the given model as DataContext and hooks McWindow's shared Loaded handler. Both size
 * and location are reported as its persisted parameters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Pelvira.Wpf.Extensions;

namespace Pelvira.Wpf
{
    public partial class McDialogPrototype : McWindow
    {
        #region Конструкторы

        public McDialogPrototype()
        {
            InitializeComponent();
        }

        public McDialogPrototype(IntPtr handle, object model)
        {
            // Главное окно системы
            InitializeComponent();
            new WindowInteropHelper(this).Owner = handle;
            DataContext = model;
            Loaded += McWindow.CommonWindow_Loaded;       // Помещаем окно в центр экрана
        }

        #endregion

        #region Свойства

        protected override WindowPersistedParameters PersistedParameters
        {
            get => WindowPersistedParameters.SizeAndLocation;
        }

        #endregion
    }
}
