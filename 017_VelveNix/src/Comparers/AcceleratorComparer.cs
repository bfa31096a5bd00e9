/*
 * Orders accelerator view models by one text column, chosen by PropertyName, in the direction
 * given by Direction, and hands the text ordering to CustomStringComparer. The untyped Compare
 * casts with as, so an argument of another type is treated as null.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using VelveNix.ViewModels.Accelerators;


namespace VelveNix.Comparers
{
  internal class AcceleratorComparer : ICustomComparer, IComparer<AcceleratorViewModel>
  {
    public AcceleratorComparer(string propertyName, ListSortDirection direction)
    {
      _customStringComparer = new CustomStringComparer();

      PropertyName = propertyName;
      Direction = direction;
    }

    public string PropertyName { get; set; }

    public ListSortDirection Direction { get; set; }

    public int Compare(object x, object y)
    {
      return Compare(x as AcceleratorViewModel, y as AcceleratorViewModel);
    }

    public int Compare(AcceleratorViewModel x, AcceleratorViewModel y)
    {
      int result = 0;

      // Before the direction is applied, null items sort after non-null ones and two nulls tie.
      if ((x is null) && (y is null))
      {
        result = 0;
      }
      else if (x is null)
      {
        result = 1;
      }
      else if (y is null)
      {
        result = -1;
      }
      else
      {
        switch (PropertyName)
        {
          case nameof(AcceleratorViewModel.LocalName):
            result = _customStringComparer.Compare(x.LocalName, y.LocalName);
            break;
          case nameof(AcceleratorViewModel.Intername):
            result = _customStringComparer.Compare(x.Intername, y.Intername);
            break;
          case nameof(AcceleratorViewModel.Shortcut):
            result = _customStringComparer.Compare(x.Shortcut, y.Shortcut);
            break;
        }
      }

      // Negation also applies to the null results, so in descending order null items come first.
      // An unmatched PropertyName leaves 0, so every pair ties.
      return Direction == ListSortDirection.Ascending ? result : result *= -1;
    }

    private readonly CustomStringComparer _customStringComparer;
  }
}
