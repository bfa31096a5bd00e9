/*
 * Toolbar item that groups further items and keeps a reference to its owning Toolbar. It passes
 * null sections to the base, and Items starts empty with nothing in this class filling it.
 */
using System.Collections.ObjectModel;

namespace VelveNix.Models.Toolbars
{
    internal class ToolbarFlyout : ToolbarItemBase
    {
        private readonly ObservableCollection<ToolbarItemBase> _items;
        private readonly Toolbar _toolbar;
        public ToolbarFlyout(Toolbar toolbar) : base(null)
        {
            _items = new ObservableCollection<ToolbarItemBase>();
            _toolbar = toolbar;
        }

        public ObservableCollection<ToolbarItemBase> Items
        {
            get { return _items; }
        }

        public Toolbar Toolbar
        {
            get { return _toolbar; }
        }
    }
}
