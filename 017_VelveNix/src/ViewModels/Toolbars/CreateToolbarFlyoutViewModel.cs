/*
 * Holds two text inputs, MainIntername and AdditionalIntername, and checks them through a
 * per-property error indexer that returns a formatted message when a value is null or empty. Each
 * setter also raises a change notification for IsValid, so a bound view re-evaluates overall
 * validity whenever either input changes. IsValid asks the indexer about both names and is true
 * only when both answers are empty strings.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Linq;

namespace VelveNix.ViewModels.Toolbars
{
    internal class CreateToolbarFlyoutViewModel : ViewModelBase, IDataErrorInfoExtended
    {
        #region Private Fields

        private string _mainIntername;
        private string _additionalIntername;

        #endregion Private Fields

        #region Public Properties

        public string MainIntername
        {
            get => _mainIntername;
            set
            {
                // The equality guard stops reassigning the same value from raising notifications.
                // IsValid is raised as well because it derives from this field.
                if (_mainIntername != value)
                {
                    _mainIntername = value;

                    RaisePropertyChanged(nameof(MainIntername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public string AdditionalIntername
        {
            get => _additionalIntername;
            set
            {
                if (_additionalIntername != value)
                {
                    _additionalIntername = value;

                    RaisePropertyChanged(nameof(AdditionalIntername));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        #endregion Public Properties

        #region Error Handling

        public string this[string columnName]
        {
            get
            {
                // Names the switch does not handle return this empty string, which counts as
                // valid.
                var result = string.Empty;

                switch (columnName)
                {
                    case nameof(MainIntername):
                        if (string.IsNullOrEmpty(MainIntername))
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Uid);
                        break;

                    case nameof(AdditionalIntername):
                        if (string.IsNullOrEmpty(AdditionalIntername))
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_DisplayName);
                        break;
                }

                return result;
            }
        }

        public string Error => string.Empty;

        /// <summary>
        /// A new list is built on each read. For example, with MainIntername "A" and
        /// AdditionalIntername null, the second lookup returns a message, so All yields false.
        /// </summary>
        public bool IsValid => new List<string>() { nameof(MainIntername), nameof(AdditionalIntername) }.All(prop => this[prop] == string.Empty);

        #endregion Error Handling
    }
}
