/*
 * A WPF command that also carries menu-style display data (name, description, image, check and
 * enabled state), with child commands forming a hierarchy.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelvira.Wpf.ViewModels.Commands {
    public interface ICommandItem : ICommand {
        string Name { get; set; }
        string Description { get; set; }

        IEnumerable<ICommandItem> Children { get; }

        ImageSource Image { get; set; }
        bool IsCheckable { get; set; }
        bool IsChecked { get; set; }
        bool IsEnabled { get; set; }
    }
}
