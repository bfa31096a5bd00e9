/*
 * Hosts the measurement settings window as a modal WPF dialog behind the IMgdDialog interface. The
 * view model created with the window is its data context and holds the settings. ShowForm loads
 * them from the registry, shows the window owned by the caller's native window, and saves them
 * only when the dialog closes with a true result. Binding validation errors raised inside the
 * window are reported to the view model, and parameters set or read from outside pass straight to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Wpf.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    /// <summary>
    /// Interaction logic for GCS_MeasureDialog.xaml
    /// </summary>
    public partial class GCS_MeasureDialog : McWindow, IMgdDialog, IDisposable
    {
        GCS_MeasureDialogViewModel m_vm = new GCS_MeasureDialogViewModel();

        public GCS_MeasureDialog()
        {
            InitializeComponent();

            DataContext = m_vm;

            this.Loaded += McWindow.CommonWindow_Loaded;
            // Validation.ErrorEvent bubbles up from child elements whose bindings notify on
            // validation errors, so this one handler on the window sees every field.
            this.AddHandler(Validation.ErrorEvent, new RoutedEventHandler(OnValidationRaised));
            this.Loaded += OnLoaded;

        }

        protected override WindowPersistedParameters PersistedParameters
        {
            get
            {
                return WindowPersistedParameters.SizeAndLocation;
            }
        }

        /// <summary>
        /// Only errors from PositiveNumberValidationRule are reported. Each Added event calls
        /// Add_UI_ValidationError and each Removed event calls Remove_UI_ValidationError, so the
        /// two calls stay paired for every error.
        /// </summary>
        private void OnValidationRaised(Object sender, RoutedEventArgs e)
        {
            var validationArgs = e as ValidationErrorEventArgs;
            if(m_vm != null && validationArgs != null && validationArgs.Error.RuleInError is PositiveNumberValidationRule)
            {
                if(validationArgs.Action == ValidationErrorEventAction.Added)
                {
                    m_vm.Add_UI_ValidationError();
                }
                else if(validationArgs.Action == ValidationErrorEventAction.Removed)
                {
                    m_vm.Remove_UI_ValidationError();
                }
            }
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            // The native handle exists once the window is loaded, so it is read here rather than
            // in the constructor, where WindowInteropHelper.Handle would still be zero.
            WindowInteropHelper interopHelper = new WindowInteropHelper(this);
            if (m_vm != null)
                m_vm.WindowHandle = interopHelper.Handle;
        }

        #region IMcDialogForm

        //Устанавливаем объекты
        public bool SetObjects(List<McObjectId> objects)
        {
            return true;
        }

        //Устанавливаем какой либо параметр
        public bool SetParameter(string strParamSysName, object val)
        {
            if (m_vm == null)
                return false;
            return m_vm.SetValue(strParamSysName, val);
        }

        public object GetParameter(string name)
        {
            return m_vm.GetValue(name);
        }

        public bool ShowForm(System.Windows.Forms.IWin32Window parent)
        {
            // Settings are read before ShowDialog so the bindings show the stored values;
            // ShowDialog then blocks until the window closes.
            m_vm.ReadFromRegistry();

            WindowInteropHelper interopHelper = new WindowInteropHelper(this);
            // Making the caller's native window the owner keeps the dialog above that window while
            // it is shown.
            interopHelper.Owner = parent.Handle;
            bool? showDialogResult = this.ShowDialog();
            
            //Если нажата кнопка Ok или Применить, то записываем текущие настройки в реестр
            if (showDialogResult == true)
                m_vm.WriteToRegistry();

            return (showDialogResult == true);
        }

        public void SetUndoPoint(McUndoPoint UndoService)
        {
        }

        public IMgdDialog createEntity(string typeEntity, System.Collections.Generic.List<object> objs)
        {
            return null;
        }

        public void Clear()
        {
            Dispose();
        }

        public bool SetValues(List<ExValue> vls)
        {
            return false;
        }

        public List<ExValue> GetValues()
        {
            return null;
        }

        public IntPtr GetHandle()
        {
            return new WindowInteropHelper(this).Handle;
        }

        public bool OnEvent(int Event, Object param1, Object param2)
        {
            return false;
        }
        #endregion IMcDialogForm
        #region Dispose pattern

        public void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
        }
        #endregion Dispose pattern
    }
}
