/*
 * Toolbar command items that get the native handle of a WPF Window passed as the parameter (zero
 * for any other parameter) and send it with a stored id, either to the options context service or
 * to the help call.
 */
using System;

using Pelvira.Wpf.ViewModels.Commands;
using System.Windows;
using System.Windows.Interop;
using Pelvira.AplicationServices;

using VelleVel.Resources;
using Pelvira.Customization;

namespace VelleVel.UserInterface
{
    public class OptionsCommand : CommandItem
    {
        #region Fields
        /// <summary>
        /// Options page id sent to the gate service on Execute.
        /// </summary>
        private string m_strOptionsID = String.Empty;
        #endregion

        #region Constructors

        public OptionsCommand(string optionsID) : base (Strings.Options, 0x048)
        {
            m_strOptionsID = optionsID;
        }

        #endregion

        #region Properties

        public string OptionsID
        {
            get { return m_strOptionsID; }
        }

        #endregion

        #region Methods

        public override void Execute(object parameter)
        {
            IntPtr hWnd = IntPtr.Zero;

            if (parameter is Window)
                hWnd = new WindowInteropHelper(parameter as Window).Handle;

            // The id and the owner handle go to the options context service; a zero handle is
            // passed unchanged.
            Renlelia.Gate.IMGate.Gate.CallService(Renlelia.Gate.IMGate.ContextServiceType.GcContextOptions, OptionsID, hWnd);
        }

        #endregion


    }

    public class HelpCommand : CommandItem     
    {
        #region Fields
        private string m_HelpID = String.Empty;
        #endregion

        #region Constructors

        public HelpCommand(string helpID) : base(Strings.Help, 0x00)
        {
            m_HelpID = helpID;
        }

        #endregion

        #region Properties
        public string HelpID
        {
            get { return m_HelpID; }
        }

        #endregion

        #region Methods

        public override void Execute(object parameter)
        {
            IntPtr hWnd = IntPtr.Zero;

            if (parameter is Window)
                hWnd = new WindowInteropHelper(parameter as Window).Handle;

            // Opens help for the stored id, using the window handle if one was found.
            McContext.CallHelp(HelpID, hWnd);
        }

        #endregion

    }
}
