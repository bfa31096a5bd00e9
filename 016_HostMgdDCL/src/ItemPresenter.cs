/*
 * Defines a named item with a selection flag, plus empty ObservableCollection subclasses for
 * items, strings, TextBlocks and plain objects, so lists bound to them are told when entries are
 * added or removed.
 */
using System.Collections.ObjectModel;

namespace HostMgd.DCL
{
    public class ItemPresenter
    {
        public ItemPresenter(string name, bool is_selected = false)
        {
            Name = name;
            IsSelected = is_selected;
        }

        public string Name { get; set; }

        public bool IsSelected { get; set; }

        public override string ToString()
        {
            // Returns Name, so controls that display items through ToString show the name; this is
            // null while Name is unset.
            return Name;
        }
    }

    public class ItemPresenterList : ObservableCollection<ItemPresenter>
    {
        public ItemPresenterList() { }
    }

    public class StringList : ObservableCollection<string>
    {
        public StringList() { }
    }

    public class ListBoxStrings : ObservableCollection<System.Windows.Controls.TextBlock>
    {
        public ListBoxStrings() { }
    }

    public class ItemCollection : ObservableCollection<object>
    {
        public ItemCollection() { }
    }
}
