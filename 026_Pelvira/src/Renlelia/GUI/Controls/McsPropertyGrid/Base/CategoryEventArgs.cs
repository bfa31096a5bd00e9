/*
 * Event data that wraps a category name and enabled flag into a read-only Secondary.CategoryIndex
 * once, when it is constructed.
 */
using System;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Base
{
    public class CategoryEventArgs : EventArgs
    {
        Secondary.CategoryIndex _categoryIndex;
        public Secondary.CategoryIndex CategoryIndex
        {
            get { return _categoryIndex; }
        }

        public CategoryEventArgs(string name, bool isEnabled)
        {
            _categoryIndex = new Secondary.CategoryIndex(name, isEnabled);
        }
    }
}
