/*
 * Orders alias view models by LocalName, Intername or Name, picked through PropertyName.
 * CustomStringComparer decides the text order and Direction decides whether the result is negated.
 * The untyped overload turns objects of other types into null before the typed comparison.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using VelveNix.ViewModels.Aliases;


namespace VelveNix.Comparers
{
  internal class AliasComparer : ICustomComparer, IComparer<AliasViewModel>
  {
    public AliasComparer(string propertyName, ListSortDirection direction)
    {
      _customStringComparer = new CustomStringComparer();

      PropertyName = propertyName;
      Direction = direction;
    }

    public string PropertyName { get; set; }

    public ListSortDirection Direction { get; set; }

    public int Compare(object x, object y)
    {
      return Compare(x as AliasViewModel, y as AliasViewModel);
    }

    public int Compare(AliasViewModel x, AliasViewModel y)
    {
      int result = 0;

      // In ascending order, null items come after every non-null item, and two nulls tie.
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
        // A name matching none of the cases keeps result at 0; for example, sorting by a column
        // not listed here leaves all pairs equal.
        switch (PropertyName)
        {
          case nameof(AliasViewModel.LocalName):
            result = _customStringComparer.Compare(x.LocalName, y.LocalName);
            break;
          case nameof(AliasViewModel.Intername):
            result = _customStringComparer.Compare(x.Intername, y.Intername);
            break;
          case nameof(AliasViewModel.Name):
            result = _customStringComparer.Compare(x.Name, y.Name);
            break;
        }
      }

      return Direction == ListSortDirection.Ascending ? result : result *= -1;
    }

    private readonly CustomStringComparer _customStringComparer;
  }
}
