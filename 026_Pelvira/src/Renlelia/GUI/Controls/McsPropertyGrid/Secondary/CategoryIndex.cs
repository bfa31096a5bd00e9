namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    /// <summary>
    /// Хранит имя категории и его активированность
    /// </summary>
    public class CategoryIndex
    {
        #region Fields

        private string _categoryName;
        private bool _isEnabled;

        #endregion
        #region Accessors

        /// <summary>
        /// Имя категории
        /// </summary>
        public string CategoryName
        {
            get { return _categoryName; }
        }

        /// <summary>
        /// Активировано ли содержимое категории
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
        }

        #endregion

        /// <param name="name">Имя категории</param>
        /// <param name="isEnabled">Флаг доступности</param>
        public CategoryIndex(string name, bool isEnabled)
        {
            // Null becomes an empty name, so CategoryName is never null.
            _categoryName = name ?? "";
            _isEnabled = isEnabled;
        }
    }
}
