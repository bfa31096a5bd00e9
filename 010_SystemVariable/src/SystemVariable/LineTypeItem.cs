/*
 * Pairs an image with display text, starting with no image and empty text.
 */
using System.Drawing;

namespace SystemVariable
{
    public class LineTypeItem
    {
        public Image Image;
        public string Text;
        public LineTypeItem()
        {
            Image = null;
            Text = "";
        }

    }
}
