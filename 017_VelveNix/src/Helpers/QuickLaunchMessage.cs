/*
 * Pairs a tab index with a uid, both fixed at construction and exposed read-only.
 */
namespace VelveNix.Helpers
{
    class QuickLaunchMessage
    {
        private readonly int _tabIndex;
        private readonly string _uid;

        public QuickLaunchMessage(int tabIndex, string uid)
        {
            _tabIndex = tabIndex;
            _uid = uid;
        }

        /// <summary>
        /// Tabs that a command's quick links open, by their tab index.
        /// </summary>
        public enum Module
        {
            Accelerator = 5,
            Alias = 8
        }

        /// <summary>
        /// Casts the Module value to its tab index, so Module.Alias gives tab 8 and
        /// Module.Accelerator gives tab 5.
        /// </summary>
        public QuickLaunchMessage(Module module, string uid)
            : this((int)module, uid)
        {
        }

        public int TabIndex { get { return _tabIndex; } }

        public string Uid { get { return _uid; } }
    }
}
