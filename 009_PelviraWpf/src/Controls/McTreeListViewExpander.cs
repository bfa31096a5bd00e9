namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Adds only an empty constructor to TreeViewItemExpanderControl.
    /// </summary>
    public class McTreeListViewExpander : TreeViewItemExpanderControl
    {
        #region ctor

        /// <summary>Initializes a new instance of the <see cref="McTreeListViewExpander"/> class.</summary>
        /// <remarks remarks="Инициализирует новый экземпляр класса <see cref=\"McTreeListViewExpander\"/>"/>
        public McTreeListViewExpander()
        {
        }

        #endregion
    }
}
