using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Pelvira.Wpf.Controls.TreeDataGrid
{
    /// <summary>
    /// DataGridTextColumn with the <see cref="TreeDataGrid"/> expander in the TextBlock.
    /// </summary>
    public class ExpanderDataGridTextColumn : DataGridTextColumn
    {
        /// <summary>
        /// Creates the cell content using default text with added expander for <see cref="TreeDataGrid"/>.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement rootElement = base.GenerateElement(cell, dataItem);
            return GenerateGridWithExpander(rootElement);
        }

        /// <summary>
        /// Creates the editing content using default text box with added expander for <see cref="TreeDataGrid"/>.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement rootElement = base.GenerateEditingElement(cell, dataItem);
            return GenerateGridWithExpander(rootElement);
        }

        /// <summary>
        /// The editing element is the wrapping Grid, but the base column expects its own text
        /// element. The text element is therefore taken from column 1 before it is handed on.
        /// </summary>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            FrameworkElement textElement = GetTextElementFromGrid(editingElement as Grid);
            return base.PrepareCellForEdit(textElement, editingEventArgs);
        }

        protected override bool CommitCellEdit(FrameworkElement editingElement)
        {
            // Same unwrapping as when the edit is prepared.
            FrameworkElement textElement = GetTextElementFromGrid(editingElement as Grid);
            return base.CommitCellEdit(textElement);
        }

        /// <summary>
        /// Returns a new Grid with the same content as <paramref name="element"/>, but with an expander in front of it.
        /// The returned grid is, therefore, the new visual for the TreeDataGrid, but keeps the content of the original one.
        /// </summary>
        /// <param name="element">The visual object that has to be modified to contain content and expander.</param>
        /// <returns>The resulting grid.</returns>
        private Grid GenerateGridWithExpander(FrameworkElement element)
        {
            // Column 0 sizes to the expander, and column 1 gives the original content the
            // remaining width. GetTextElementFromGrid finds the content only because it sits in
            // column 1.
            RowExpander rowExpander = new RowExpander();

            Grid.SetColumn(rowExpander, 0);
            Grid.SetColumn(element, 1);

            Grid grid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    }
            };
            grid.Children.Add(rowExpander);
            grid.Children.Add(element);
            return grid;
        }

        private FrameworkElement GetTextElementFromGrid(Grid editingGrid)
        {
            if (editingGrid != null)
            {
                // Null when no child sits in column 1; a non-Grid editing element also gives null.
                return editingGrid.Children.Cast<FrameworkElement>().
                    FirstOrDefault(x => Grid.GetColumn(x) == 1);
            }

            return null;
        }
    }
}
