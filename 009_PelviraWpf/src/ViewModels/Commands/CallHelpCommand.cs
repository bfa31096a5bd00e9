/*
 * Command that opens help for a stored help identifier. Every constructor routes through
 * Initialize, which sets HelpID and uses the localized Help resource string for both DisplayName
 * and Description. Execute hands HelpID, together with the owning window's handle, to
 * McContext.CallHelp.
 */
using Pelvira.AplicationServices;
using System;
using System.Windows;
using System.Windows.Interop;

namespace Pelvira.Wpf.ViewModels.Commands
{
    public class CallHelpCommand : UICommand
    {
        private string _helpID;

        public CallHelpCommand() :
            base("Help")
        {
            this.Initialize(string.Empty);
        }
        
        public CallHelpCommand(string helpID) :
            base("Help")
        {
            this.Initialize(helpID);
        }

        public CallHelpCommand(string helpID, CanExecuteCallback canExecuteCallback) :
            base("Help", null, canExecuteCallback)
        {
            this.Initialize(helpID);
        }

        public string HelpID
        {
            get { return _helpID; }
            set
            {
                // The equality check keeps a repeated assignment of the same ID from raising a
                // HelpID change notification.
                if (_helpID != value)
                {
                    _helpID = value;
                    this.NotifyPropertyChanged("HelpID");
                }
            }
        }

        private void Initialize(string helpID)
        {
            HelpID = helpID;
            DisplayName = Talveria.Properties.Resources.Help;
            Description = Talveria.Properties.Resources.Help;
            CommonImageIdentifier = 0;
        }

        public override void Execute(object parameter)
        {
            var hwnd = IntPtr.Zero;
            // Only a Window parameter supplies a handle; any other or null parameter leaves it
            // IntPtr.Zero, and the help call is still made.
            if (parameter is Window)
            {
                var windowInteropHelper = new WindowInteropHelper((Window)parameter);
                hwnd = windowInteropHelper.Handle;
            }
            McContext.CallHelp(HelpID, hwnd);
        }
    }
}
