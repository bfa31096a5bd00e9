/*
 * Pairs a color with the text shown for it in the color box; equality and hashing use only the
 * color, so a lookup item made from a bare color matches a listed entry whatever its description.
 */
using System.Windows.Media;

namespace Pelvira.Wpf.Controls
{
    public class McColorComboBoxPaletteItem
    {
        private Color _color;
        private string _description;
        private bool _displayOnlyDescription;

        public McColorComboBoxPaletteItem(Color color)
        {
            _color = color;
            // Example: red (255,0,0) gets the description "(255,0,0)"; alpha is not shown.
            _description = string.Format("({0},{1},{2})", color.R, color.G, color.B);
            _displayOnlyDescription = false;
        }
        public McColorComboBoxPaletteItem(Color color, string description, bool displayOnlyDescription)
        {
            _color = color;
            _description = description;
            _displayOnlyDescription = displayOnlyDescription;
        }
        public Color Color
        {
            get
            {
                return _color;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
        }
        public bool DisplayOnlyDescription
        {
            get
            {
                return _displayOnlyDescription;
            }
        }
        public override bool Equals(object? obj)
        {
            if (obj is not McColorComboBoxPaletteItem item)
            {
                return false;
            }
            // Description and DisplayOnlyDescription are ignored, so two items with the same color
            // but different text are equal.
            return _color == item._color;
        }
        public override int GetHashCode()
        {
            return _color.GetHashCode();
        }
    }
}
