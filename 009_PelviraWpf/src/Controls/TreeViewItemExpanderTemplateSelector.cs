/*
 * Picks an expander template per tree item: items implementing IPathLinesTreeNode get
 * DataTemplate_ExpanderWithPathLines, and everything else, null included, gets
 * DataTemplate_Expander.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    #region class TreeViewItemExpanderTemplateSelector 

    public class TreeViewItemExpanderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DataTemplate_ExpanderWithPathLines { get; set; }
        public DataTemplate DataTemplate_Expander { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Either property can be left null, and then no template is chosen for that kind of
            // item.
            if (item is IPathLinesTreeNode)
            {
                return DataTemplate_ExpanderWithPathLines;
            }
            else
            {
                return DataTemplate_Expander;
            }
        }
    }

    #endregion
}
