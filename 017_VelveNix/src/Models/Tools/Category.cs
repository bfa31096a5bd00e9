/*
 * Holds a category's Uid, its display name and its Commands list, all in memory. The parameterless
 * constructor sets both strings to empty, and Commands always starts empty.
 */
using System.Collections.ObjectModel;

namespace VelveNix.Models.Tools
{
    internal class Category
    {
        private readonly ObservableCollection<Command> _commands;

        public Category() : this(string.Empty, string.Empty)
        {

        }

        public Category(string uid, string displayName)
        {
            Uid = uid;
            DisplayName = displayName;
            _commands = new ObservableCollection<Command>();
        }

        public string Uid { get; set; }
        public string DisplayName { get; set; }

        public ObservableCollection<Command> Commands
        {
            get { return _commands; }
        }
    }
}
