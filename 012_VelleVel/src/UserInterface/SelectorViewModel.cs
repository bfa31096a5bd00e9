/*
 * Wraps a SelectorElement for binding in a solid feature dialog. It exposes the element's name and
 * its running and visible state, raises its own change notifications when the selector's matching
 * properties change, and asks the dialog view model to recheck errors when the selection changes.
 * Toggling the running state starts or stops the selector and records in
 * SmGlobals.USER_CLOSED_SELECTOR whether it was stopped from here.
 */
using System.Linq.Expressions;
using System.ComponentModel;

using Pelvira;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Return = Pelvira.DatabaseServices.InputResult.ResultCode;

namespace VelleVel.UserInterface
{
    public class SelectorViewModel : ViewModelBase
    {
        #region Fields
        private SolidFeatureWindowViewModel m_DialogVM;
        private SelectorElement m_Selector = null;
        #endregion

        #region Constructors
        public SelectorViewModel(SolidFeatureWindowViewModel dialogVM, SelectorElement selector)
        {
            m_DialogVM = dialogVM;
            m_Selector = selector;
            // Subscribes to the selector's notifications so the bound IsRunning and IsVisible
            // values stay current.
            if (m_Selector != null)
                m_Selector.PropertyChanged += Selector_PropertyChanged;
        }

        #endregion

        #region Properties

        public SelectorElement Selector { get { return m_Selector; } }

        public string Name
        {
            get
            {
                if (m_Selector != null)
                    return m_Selector.LocalName;
                return string.Empty;
            }
        }

        public bool IsRunning
        {
            get { return m_Selector != null && m_Selector.IsRun; }
            set { Set_IsRunning(value, true); }
        }

        public bool IsVisible
        {
            get { return Selector != null && m_Selector.IsVisible; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Direction comes from the selector's current IsRun, not from the arguments: a running
        /// selector is terminated with the flag set to true, and an idle one is started with the
        /// flag set to false.
        /// </summary>
        public void Set_IsRunning(bool isRunning, bool runSelector)
        {
            if (Selector.IsRun)
            {
                SmGlobals.USER_CLOSED_SELECTOR = true;
                Selector.Terminate();
            }
            else
            {
                SmGlobals.USER_CLOSED_SELECTOR = false;
                Selector.Start();
            }
            NotifyPropertyChanged(()=> IsRunning);
        }

        #endregion

        #region EventHandlers
        private void Selector_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName))
                return;

            if (m_Selector == null)
                return;

            // Property names are taken from expressions, so the comparison follows a property if
            // it is renamed.
            if ( Util.GetNameOf(()=> m_Selector.IsRun) == e.PropertyName)
            {
                NotifyPropertyChanged(() => IsRunning);
            }
            if (Util.GetNameOf(()=> m_Selector.IsVisible) == e.PropertyName)
            {
                NotifyPropertyChanged(() => IsVisible);
            }
            // A selection change raises no notification of its own here; it only triggers the
            // dialog's error check when a dialog view model was given.
            if (Util.GetNameOf(()=> m_Selector.IsSelected) == e.PropertyName)
            {
                if (m_DialogVM != null)
                    m_DialogVM.CheckErrors();
            }
        }
        #endregion
    }

}
