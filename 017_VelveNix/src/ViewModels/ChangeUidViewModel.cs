using GalaSoft.MvvmLight;

namespace VelveNix.ViewModels
{
    /// <summary>
    /// The UID edited in ChangeUidWindow; the caller reads it back after the dialog closes.
    /// </summary>
    internal class ChangeUidViewModel : ViewModelBase
    {
        private string _uid;

        public string Uid
        {
            get => _uid;
            set => Set(ref _uid, value);
        }
    }
}
