/*
 * A tree node model with change notification that wraps an entity and carries a name, expansion,
 * selection, children, an image and commands.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.ViewModels {
    public interface ITreeViewModelEx: INotifyPropertyChanged {
        string Name { get; set; }

        object Entity { get; }

        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
        /// <summary>
        /// Settable from outside, unlike the read-only Children sequence.
        /// </summary>
        ITreeViewModelEx CreatingParent { get; set; }
        IEnumerable<ITreeViewModelEx> Children { get; }

        /// <summary>
        /// Context menu entries and general commands are exposed as two separate read-only
        /// sequences.
        /// </summary>
        IEnumerable<ICommandItem> ContextMenu { get; }
        IEnumerable<ICommandItem> Commands { get; }

        ImageSource Image { get; set; }
    }
}
