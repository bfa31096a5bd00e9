/*
 * Abstract base for tree nodes that carries expansion and selection flags with change
 * notification. It gives defaults to the rest: an empty name that ignores assignment, no entity,
 * and null children, context menu and commands. ToString returns the name.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.ViewModels
{
  public abstract class TreeViewModel : ViewModelBase, ITreeViewModelEx
  {
    /// <summary>
    /// Protected, so derived classes can change the flags directly; doing so raises no
    /// notification, unlike the setters.
    /// </summary>
    protected bool _isSelected;
    protected bool _isExpanded;

    public virtual ITreeViewModelEx CreatingParent { get; set; }

    public virtual ImageSource Image { get; set; }

    public virtual string Name
    {
      get { return string.Empty; }

      set { }
    }
    public virtual object Entity { get { return null; } }

    public virtual bool IsExpanded
    {
      get { return _isExpanded; }

      set
      {
        if (value != _isExpanded)
        {
          _isExpanded = value;
          NotifyPropertyChanged("IsExpanded");
        }
      }
    }

    public virtual bool IsSelected
    {
      get { return _isSelected; }

      set
      {
        if (value != _isSelected)
        {
          _isSelected = value;
          NotifyPropertyChanged("IsSelected");
        }
      }
    }

    public virtual IEnumerable<ITreeViewModelEx> Children
    {
      get { return null; }
    }
    public virtual IEnumerable<ICommandItem> ContextMenu
    {
      get { return null; }
    }
    public virtual IEnumerable<ICommandItem> Commands
    {
      get { return null; }
    }

    public override string ToString()
    {
      return string.Format("{0}", Name);
    }
  }
}
