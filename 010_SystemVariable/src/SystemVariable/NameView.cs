/*
 * A Label preset as a fixed-size, borderless caption, aligned middle-left, with no ellipsis. The
 * text constructor chains to the default one, so these settings are applied before Text is set.
 */
namespace SystemVariable
{
    using System.Drawing;
    using System.Windows.Forms;

    public class NameView : Label
    {
        public NameView()
        {
            init();
        }
        public NameView(string text) :
            this()
        {
            Text = text;
        }

        private void init()
        {
            AutoEllipsis = false;
            AutoSize = false;

            TextAlign = ContentAlignment.MiddleLeft;
            BorderStyle = BorderStyle.None;
            FlatStyle = FlatStyle.Standard;
        }
    }
}
