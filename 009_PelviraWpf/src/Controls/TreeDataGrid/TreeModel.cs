/*
 * Implements ITreeModel over plain objects. The top level is a fixed sequence given to the
 * constructor, and the children of any item are read by reflection from one public instance
 * property named there. The constructor throws ArgumentException unless that property exists, is
 * unambiguous, has a type assignable to IEnumerable<TItem> and has a public getter.
 */
namespace Pelvira.Wpf.Controls.TreeDataGrid
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Простейшая обертка дерева элементов типа TItem.
    /// </summary>
    /// <typeparam name="TItem">Тип элемента дерева.</typeparam>
    public sealed class TreeModel<TItem> : ITreeModel
    {
        private PropertyInfo _childrenProperty;
        private IEnumerable<TItem> _rootItems;

        #region Конструктор

        public TreeModel(IEnumerable<TItem> rootItems, String childrenPropertyName)
        {
            try
            {
                // A null name raises ArgumentNullException and several matching properties raise
                // AmbiguousMatchException. Both become null, so the missing-property error below
                // reports them.
                _childrenProperty = typeof(TItem).GetProperty(childrenPropertyName, BindingFlags.Instance | BindingFlags.Public);
            }
            catch ( ArgumentNullException )
            {
                _childrenProperty = null;
            }
            catch
              ( AmbiguousMatchException )
            {
                _childrenProperty = null;
            }

            if ( null == _childrenProperty )
            {
                throw new ArgumentException(string.Format("Property '{0}' is missing in type '{1}'."
                                                            , childrenPropertyName, typeof(TItem).Name));
            }

            // A List<TItem> property passes this check; a non-generic ArrayList does not.
            if (!typeof(IEnumerable<TItem>).IsAssignableFrom(_childrenProperty.PropertyType))
            {
                throw new ArgumentException(String.Format("Type of property '{0}' is not '{1}'.", childrenPropertyName, "IEnumerable<" + typeof(TItem).Name + ">"));
            }

            if ( null == _childrenProperty.GetGetMethod() )
            {
                throw new ArgumentException( String.Format( "Property '{0}' has no public get accessor.", childrenPropertyName ) );
            }

            _rootItems = rootItems;
        }

        #endregion  

        #region Вспомогательные методы

        private IEnumerable<TItem> GetChildrenByProperty(object parent)
        {
            try
            {
                // Null comes back when parent is not a TItem, when the getter throws, or when the
                // property holds null; TreeDataGrid then gives that node no children.
                return _childrenProperty.GetValue( parent, null ) as IEnumerable<TItem>;
            }
            catch ( TargetException )
            {
                return null;
            }
            catch ( TargetInvocationException )
            {
                return null;
            }
        }

        #endregion

        #region Реализация ITreeModel        

        public IEnumerable GetChildren( object parent )
        {
            if (parent == null)
            {
                return _rootItems;
            }
            else
            {
                return GetChildrenByProperty(parent);
            }
        }

        #endregion
    }
}
