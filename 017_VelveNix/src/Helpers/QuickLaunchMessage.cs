namespace VelveNix.Helpers
{
    /// <summary>
    /// Immutable pair of tab index and element uid, fixed at construction.
    /// </summary>
    class QuickLaunchMessage
    {
        private readonly int _tabIndex;
        private readonly string _uid;

        public QuickLaunchMessage(int tabIndex, string uid)
        {
            _tabIndex = tabIndex;
            _uid = uid;
        }

        public int TabIndex { get { return _tabIndex; } }

        public string Uid { get { return _uid; } }
    }
}
