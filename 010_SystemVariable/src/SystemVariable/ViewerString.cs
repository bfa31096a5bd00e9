/*
 * Label that shows a value on one left-aligned, borderless line, cutting overflowing text with an
 * ellipsis instead of growing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SystemVariable {
    public class ViewerString:Label {
        public ViewerString()
            : base() {
            init();
        }
        public ViewerString(string text) : this() {
            Text=text;
        }
        private void init() {
            AutoEllipsis=true;
            AutoSize=false;
            TextAlign=ContentAlignment.MiddleLeft;
            BorderStyle=System.Windows.Forms.BorderStyle.None;
            FlatStyle=FlatStyle.Flat;
        }
    }
}
