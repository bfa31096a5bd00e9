/*
 * Orders AcceleratorWrapper items by Intername or Shortcut, chosen by PropertyName.
 * CustomStringComparer decides the text order and Direction decides whether the result is negated.
 * Objects of another type reach the typed Compare as null.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using VelveNix.ViewModels.Import;


namespace VelveNix.Comparers
{
  internal class AcceleratorWrapperComparer : ICustomComparer, IComparer<AcceleratorWrapper>
  {
    public AcceleratorWrapperComparer(string propertyName, ListSortDirection direction)
    {
      _customStringComparer = new CustomStringComparer();

      PropertyName = propertyName;
      Direction = direction;
    }


    public int Compare(object x, object y)
    {
      return Compare(x as AcceleratorWrapper, y as AcceleratorWrapper);
    }

    public int Compare(AcceleratorWrapper x, AcceleratorWrapper y)
    {
      int result = 0;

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
        // Any other property name leaves result at 0, so every non-null pair ties.
        switch (PropertyName)
        {
          case nameof(AcceleratorWrapper.Intername):
            result = _customStringComparer.Compare(x.Intername, y.Intername);
            break;
          case nameof(AcceleratorWrapper.Shortcut):
            result = _customStringComparer.Compare(x.Shortcut, y.Shortcut);
            break;
        }
      }

      // In descending order the null rule flips too: a null x yields -1 and moves ahead of
      // non-null items.
      return Direction == ListSortDirection.Ascending ? result : result *= -1;
    }

    public string PropertyName { get; set; }

    public ListSortDirection Direction { get; set; }

    private readonly CustomStringComparer _customStringComparer;
  }
}
