/*
 * Command that opens the options service for a stored options identifier, built the same way as
 * the help command. Each constructor goes through Initialize, which sets OptionsID and the
 * localized Options caption and description. Execute passes OptionsID and the window handle to
 * IMGate.Gate.CallService under the Options service type.
 */
using Renlelia.Gate;
using System;
using System.Windows;
using System.Windows.Interop;

namespace Pelvira.Wpf.ViewModels.Commands
{
    public class CallOptionsCommand: UICommand
    {
        private string _optionsID;

        public CallOptionsCommand() : base("Options")
        {
            Initialize(string.Empty);
        }

        public CallOptionsCommand(string optionsID) : base("Options")
        {
            Initialize(optionsID);
        }

        public CallOptionsCommand(string optionsID, CanExecuteCallback canExecuteCallback) : base("Options", null, canExecuteCallback)
        {
            Initialize(optionsID);
        }


        public string OptionsID
        {
            get { return _optionsID; }
            set
            {
                if (_optionsID != value)
                {
                    _optionsID = value;
                    this.NotifyPropertyChanged("OptionsID");
                }
            }
        }

        private void Initialize(string optionsID)
        {
            OptionsID = optionsID;
            DisplayName = Talveria.Properties.Resources.Options;
            Description = Talveria.Properties.Resources.Options;
            CommonImageIdentifier = 72;
        }



        public override void Execute(object parameter)
        {
            IntPtr hwnd = IntPtr.Zero;
            // A handle is taken only when the parameter is a Window; any other or null parameter
            // sends IntPtr.Zero.
            if (parameter is Window)
            {
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper((Window)parameter);
                hwnd = windowInteropHelper.Handle;
            }

            IMGate.Gate.CallService(IMGate.ContextServiceType.Options, OptionsID, hwnd);
        }
    }
}
