/*
 * Base class for tree items, holding the selection and expansion flags and the PropertyChanged
 * event. Each flag passes a change to Utils.PropertyChangedNotify only when its value actually
 * changes. Derived classes report their own properties through RaisePropertyChanged, which takes
 * the property as a lambda and gets its name from the expression.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using LorraLix;

namespace BcfElementClasses
{
   public class TreeElement : INotifyPropertyChanged
   {
      private bool m_isSelected = false;
      /// <summary>
      /// Items start expanded.
      /// </summary>
      private bool m_isExpanded = true;
      public event PropertyChangedEventHandler PropertyChanged;
      /// <summary>
      /// Флаг выделения в дереве
      /// </summary>
      public bool IsSelected
      {
         get { return m_isSelected; }
         set
         {
            if (m_isSelected != value)
            {
               m_isSelected = value;
               Utils.PropertyChangedNotify(this, () => IsSelected, PropertyChanged);
            }
         }
      }

      /// <summary>
      /// Флаг раскрытия в дереве
      /// </summary>
      public bool IsExpanded
      {
         get { return m_isExpanded; }
         set
         {
            if (m_isExpanded != value)
            {
               m_isExpanded = value;
               Utils.PropertyChangedNotify(this, () => IsExpanded, PropertyChanged);
            }
         }
      }

      protected void RaisePropertyChanged<T>(
         object sender, Expression<Func<T>> propertyExpression)
      {
         // With no subscribers, no name is looked up. If no name can be taken from the expression,
         // no event is raised.
         if (PropertyChanged != null)
         {
            var propertyName = Utils.GetPropertyName(propertyExpression);
            if (propertyName != null)
               PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
         }
      }
   }
}
