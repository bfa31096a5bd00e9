/*
 * Static theming helpers for the Windows Forms UI. The color properties ask the host VisualManager
 * for the dark or light theme on every access, so they follow a theme switch without caching.
 * Setup methods wire buttons to paint or mouse handlers that take element colors from the host
 * theme and draw a one-pixel frame. The mouse handlers draw straight onto the control after a
 * Refresh, so that frame lasts only until the next repaint. The owner-draw helpers lay out an
 * optional image and text inside item bounds, and the context-menu helper builds on that layout
 * and can add a small up-arrow.
 */
using System.Windows.Forms;
using System.Drawing;
using HostMgd;
using HostMgd.ApplicationServices;
using HostMgd.Native;

namespace SystemVariable
{
    public class VisualStyleManager
    {
        /// <summary>
        /// A fixed gray picked by isThemeDark; Control3DDarkSideColor returns this same value, so
        /// frames drawn in the dark side color match it.
        /// </summary>
        public static Color AppBackColor
        {
            get {
                if (VisualManager.isThemeDark)
                    return Color.FromArgb(76, 76, 76);
                else
                    return Color.FromArgb(209, 209, 209);
            }
        }

        public static Color MainBackColor
        {
            get {
                return VisualManager.ThemeBkColor;
            }
        }

        public static Color MainEnabledTextColor
        {
            get {
                // Both text colors come from one host call: false here and true in
                // MainDisabledTextColor pick the two variants.
                return VisualManager.ThemeTextColor(false);
            }
        }

        public static Color MainDisabledTextColor
        {
            get {
                return VisualManager.ThemeTextColor(true);
            }
        }

        public static Color NotDefaultTextColor
        {
            get {
                if (VisualManager.isThemeDark)
                    return Color.FromArgb(173, 204, 242);
                else
                    return Color.FromArgb(0, 149, 205);
            }
        }

        public static Color ToolStripSeparatorMainColor
        {
            get {
                if (VisualManager.isThemeDark)
                    return Color.FromArgb(55, 55, 55);
                else
                    return Color.FromArgb(139, 139, 139);
            }
        }

        public static Color ToolStripSeparatorShadowColor
        {
            get {
                if (VisualManager.isThemeDark)
                    return Color.FromArgb(128, 128, 128);
                else
                    return Color.FromArgb(255, 255, 255);
            }
        }

        public static Color Control3DDarkSideColor
        {
            get {
                return AppBackColor;
            }
        }

        public static Color Control3DLightSideColor
        {
            get {
                if (VisualManager.isThemeDark)
                    return Color.FromArgb(110, 110, 110);
                else
                    return Color.FromArgb(255, 255, 255);
            }
        }

        public static Color ItemSelectionColor
        {
            get {
                // The theme test is empty, so both themes get the system highlight;
                // CornerArrowColor, ItemTrackedActiveBackColor and PanelsSeparatorColor likewise
                // return one fixed color each.
                if (VisualManager.isThemeDark) {
                }
                // Hightlight: Colors currently selected row
                return SystemColors.Highlight;
            }
        }

        public static Color CornerArrowColor
        {
            get {
                if (VisualManager.isThemeDark) {
                }
                return Color.FromArgb(118, 118, 118);
            }
        }

        public static Color ItemTrackedActiveBackColor
        {
            get {
                if (VisualManager.isThemeDark) {
                }
                // Colors current tracked row (mouse move)
                return Color.FromArgb(90, 124, 166);
            }
        }

        public static Color ItemLineSelectionColor
        {
            get {
                if (VisualManager.isThemeDark) {
                    return Color.FromArgb(83, 101, 123);
                } else {
                    return Color.FromArgb(197, 197, 197);
                }
            }
        }

        public static Color PanelsSeparatorColor
        {
            get {
                if (VisualManager.isThemeDark) {
                }
                return Color.FromArgb(63, 63, 63);
            }
        }


        /// <summary>
        /// The 22 by 22 size is what the Paint handler's frame and image centering work against;
        /// calling this twice on one button adds the Paint handler twice.
        /// </summary>
        public static void SetupToolStripImageButton(ToolStripButton tsbutton)
        {
            // Required DisplayStile is ImageOnly to display
            // only the image without text.
            tsbutton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            // Size and image displaying.
            tsbutton.Width = 22;
            tsbutton.Height = 22;
            // Setup hover, focus, ecc. ToolStripButton states
            tsbutton.Paint += new PaintEventHandler(ToolStripImageButton_Paint);
        }

        /// <summary>
        /// States are checked in the order Checked, Pressed, Selected, so a checked button keeps
        /// its pressed look even while hovered. Checked and Pressed share the pressed theme colors
        /// and a frame on the outer pixel: for a 22x22 button the rectangle is 0,0,21,21, covering
        /// pixels 0 to 21. Selected uses the focused colors with a frame inset one pixel
        /// (1,1,19,19, pixels 1 to 20). Any other state clears to the button's back color.
        /// </summary>
        static void ToolStripImageButton_Paint(object sender, PaintEventArgs e)
        {
            ToolStripButton tsbutton = (ToolStripButton)sender;
            if (tsbutton.Checked) {
                Rectangle tstrackframe = new Rectangle(0, 0, tsbutton.Width - 1, tsbutton.Height - 1);
                Color inner = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBackgroundTop, ThemeElemState.esLCD_FldButtonSelectedBackgroundPressedShare);
                Color border = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBorder, ThemeElemState.esLCD_FldButtonSelectedBackgroundPressedShare);
                e.Graphics.Clear(inner);
                Pen bpen = new Pen(border, 1);
                e.Graphics.DrawRectangle(bpen, tstrackframe);
            } else if (tsbutton.Pressed) {
                Rectangle tstrackframe = new Rectangle(0, 0, tsbutton.Width - 1, tsbutton.Height - 1);
                Color inner = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBackgroundTop, ThemeElemState.esLCD_FldButtonSelectedBackgroundPressedShare);
                Color border = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBorder, ThemeElemState.esLCD_FldButtonSelectedBackgroundPressedShare);
                e.Graphics.Clear(inner);
                Pen bpen = new Pen(border, 1);
                e.Graphics.DrawRectangle(bpen, tstrackframe);
            } else if (tsbutton.Selected) {
                Rectangle tstrackframe = new Rectangle(1, 1, tsbutton.Width - 3, tsbutton.Height - 3);
                Color inner = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBackgroundTop, ThemeElemState.esLCD_FldButtonSelectedFocused);
                Color border = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBorder, ThemeElemState.esLCD_FldButtonSelectedFocused);
                e.Graphics.Clear(inner);
                Pen bpen = new Pen(border, 1);
                e.Graphics.DrawRectangle(bpen, tstrackframe);
            } else {
                e.Graphics.Clear(tsbutton.BackColor);
            }
            // The image is centered by integer division: a 16-pixel image in a 22-pixel button
            // lands at (22-16)/2 = 3. A larger image gets a negative offset, and with no image
            // only the background and frame remain.
            if (tsbutton.Image != null) {
                // Calculate image position inside the toolstripbutton frame.
                int imageX = (tsbutton.Width - tsbutton.Image.Width) / 2;
                int imageY = (tsbutton.Height - tsbutton.Image.Height) / 2;
                e.Graphics.DrawImage(tsbutton.Image, imageX, imageY);
            }
        }

        /// <summary>
        /// Same handler wiring as SetupFlatImageButton but without resizing; each call adds all
        /// five handlers again, so calling it twice doubles every handler.
        /// </summary>
        public static void SetupCustomToolStripImageButton(Button button)
        {
            // Setting FlatStyle and BorderSize.
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            // Setting event handlers.
            button.MouseEnter += new System.EventHandler(ListViewImageButton_MouseEnter);
            button.MouseLeave += new System.EventHandler(ListViewImageButton_MouseLeave);
            button.MouseDown += new System.Windows.Forms.MouseEventHandler(ListViewImageButton_MouseDown);
            button.MouseUp += new System.Windows.Forms.MouseEventHandler(ListViewImageButton_MouseUp);
            button.LostFocus += new System.EventHandler(button_LostFocus);
        }

        /// <summary>
        /// The border is zeroed because the mouse handlers draw their own one-pixel frame at the
        /// control edge.
        /// </summary>
        public static void SetupFlatImageButton(Button button, Size size)
        {
            // Setting sizes.
            button.Width = size.Width;
            button.Height = size.Height;
            // Setting FlatStyle and BorderSize.
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            // Setting event handlers.
            button.MouseEnter += new System.EventHandler(ListViewImageButton_MouseEnter);
            button.MouseLeave += new System.EventHandler(ListViewImageButton_MouseLeave);
            button.MouseDown += new System.Windows.Forms.MouseEventHandler(ListViewImageButton_MouseDown);
            button.MouseUp += new System.Windows.Forms.MouseEventHandler(ListViewImageButton_MouseUp);
            button.LostFocus += new System.EventHandler(button_LostFocus);
        }

        /// <summary>
        /// On hover, sets the button's own hover and press colors from the theme, then outlines the
        /// button in the focused border color.
        /// </summary>
        static void ListViewImageButton_MouseEnter(object sender, System.EventArgs e)
        {
            // Getting colors
            Color colordown = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBackgroundTop, ThemeElemState.esLCD_FldButtonSelectedBackgroundPressedShare);
            Color colorover = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBackgroundTop, ThemeElemState.esLCD_FldButtonSelectedFocused);
            Color focuscolor = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBorder, ThemeElemState.esLCD_FldButtonSelectedFocused);
            // Setting colors for mouse down, mouse over
            Button sendbutton = (Button)sender;
            sendbutton.FlatAppearance.MouseOverBackColor = colorover;
            sendbutton.FlatAppearance.MouseDownBackColor = colordown;
            // Refreshing Button for getting new colors
            sendbutton.Refresh();
            // Drawing Rectangle with border color
            Rectangle tstrackframe = new Rectangle(0, 0, sendbutton.Width - 1, sendbutton.Height - 1);
            // The frame is drawn after the synchronous Refresh above, because drawing first would
            // let that repaint erase it; since it bypasses Paint, the next repaint removes it
            // again.
            Graphics colorframe = sendbutton.CreateGraphics();
            Pen bpen = new Pen(focuscolor, 1);
            // Drawing focus frame
            colorframe.DrawRectangle(bpen, tstrackframe);
        }

        /// <summary>
        /// A plain repaint is enough to clear the frame, because the frame was never drawn during
        /// Paint.
        /// </summary>
        static void ListViewImageButton_MouseLeave(object sender, System.EventArgs e)
        {
            Button sendbutton = (Button)sender;
            sendbutton.Refresh();
        }

        /// <summary>
        /// Same sequence as MouseEnter, but only the press color is updated and the frame uses the
        /// pressed border color.
        /// </summary>
        static void ListViewImageButton_MouseDown(object sender, MouseEventArgs e)
        {
            // Getting colors
            Color colordown = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBackgroundTop, ThemeElemState.esLCD_FldButtonSelectedBackgroundPressedShare);
            Color focuscolor = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBorder, ThemeElemState.esLCD_FldButtonSelectedBackgroundPressedShare);
            // Setting colors for mouse down, mouse over
            Button sendbutton = (Button)sender;
            sendbutton.FlatAppearance.MouseDownBackColor = colordown;
            // Refreshing Button for getting new colors
            sendbutton.Refresh();
            // Drawing Rectangle with border color
            Rectangle tstrackframe = new Rectangle(0, 0, sendbutton.Width - 1, sendbutton.Height - 1);
            Graphics colorframe = sendbutton.CreateGraphics();
            Pen bpen = new Pen(focuscolor, 1);
            // Drawing focus frame
            colorframe.DrawRectangle(bpen, tstrackframe);
        }

        static void ListViewImageButton_MouseUp(object sender, MouseEventArgs e)
        {
            Button sendbutton = (Button)sender;
            // After release, the frame stays only while the button holds focus, redrawn in the
            // focused colors; otherwise the repaint clears the frame left by MouseDown.
            if (sendbutton.Focused) {
                // Getting colors
                Color colorover = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBackgroundTop, ThemeElemState.esLCD_FldButtonSelectedFocused);
                Color focuscolor = VisualManager.getColor(ThemeElem.esLCD_FldButtonSelectedBorder, ThemeElemState.esLCD_FldButtonSelectedFocused);
                // Setting colors for mouse down, mouse over
                sendbutton.FlatAppearance.MouseOverBackColor = colorover;
                // Refreshing Button for getting new colors
                sendbutton.Refresh();
                // Drawing Rectangle with border color
                Rectangle tstrackframe = new Rectangle(0, 0, sendbutton.Width - 1, sendbutton.Height - 1);
                Graphics colorframe = sendbutton.CreateGraphics();
                Pen bpen = new Pen(focuscolor, 1);
                // Drawing focus frame
                colorframe.DrawRectangle(bpen, tstrackframe);
            } else {
                sendbutton.Refresh();
            }
        }

        /// <summary>
        /// Losing focus repaints the button, removing a frame left by MouseUp.
        /// </summary>
        static void button_LostFocus(object sender, System.EventArgs e)
        {
            Button sendbutton = (Button)sender;
            sendbutton.Refresh();
        }

        /// <summary>
        /// Horizontal layout: the offset margin first, then imageoffset and the image, then
        /// textoffset and the text. With Bounds.X = 0, the defaults (3, 0, 2) and a 16-pixel image,
        /// the image sits at x = 5 and the text at x = 21; with no image the text starts at x = 3
        /// and imageoffset is ignored.
        /// </summary>
        public static void DrawValueItem(Control control, DrawItemEventArgs args, string text, Image image = null, int offset = 3, int textoffset = 0, int imageoffset = 2)
        {
            // The 2-pixel strip at the left edge is drawn only when the state carries Default;
            // Selected only picks its color and height.
            if (args.State.HasFlag(DrawItemState.Default)) {
                if (args.State.HasFlag(DrawItemState.Selected)) {
                    args.Graphics.FillRectangle(new SolidBrush(control.BackColor),
                        args.Bounds.X, args.Bounds.Y + 1, 2, args.Bounds.Height - 2);
                } else {
                    args.Graphics.FillRectangle(new SolidBrush(VisualStyleManager.ItemSelectionColor),
                        args.Bounds.X, args.Bounds.Y, 2, args.Bounds.Height);
                }
            }
            // Drawing text and image
            int x = args.Bounds.X + offset;
            int y = args.Bounds.Y;
            if (image != null) {
                x += imageoffset;
                // The image is centered vertically by integer division; an image taller than the
                // bounds gets a negative offset and starts above the item.
                y += (args.Bounds.Height - image.Height) / 2;
                args.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                x += image.Width;
            }
            x += textoffset;
            // y is recomputed from the bounds, not from the image position: for a 20-pixel row and
            // a 13-pixel font it becomes Bounds.Y + 3.
            y = args.Bounds.Y + (args.Bounds.Height - args.Font.Height) / 2; // center;
            SolidBrush textBrush = new SolidBrush(args.ForeColor);
            args.Graphics.DrawString(text, args.Font, textBrush, x, y);
        }

        /// <summary>
        /// Uses the default offsets, so color entries and line-type entries are laid out the same
        /// way.
        /// </summary>
        public static void PaintColorItem(Control control, DrawItemEventArgs args, ColorItem coloritem)
        {
            DrawValueItem(control, args, coloritem.Descr, coloritem.Image);
        }

        public static void PaintLineTypeItem(Control control, DrawItemEventArgs args, LineTypeItem ltitem)
        {
            DrawValueItem(control, args, ltitem.Text, ltitem.Image);
        }

        /// <summary>
        /// P1 to P4 are the top-left, bottom-left, top-right and bottom-right pixels. The top and
        /// left edges use PenL and the bottom and right edges use PenD. With concave false the
        /// light side is up-left and the control looks raised; with true the colors swap and it
        /// looks sunken.
        /// </summary>
        public static void Paint3DBorders(Control control, PaintEventArgs args, bool concave)
        {
            Point P1 = new Point(0, 0);
            Point P2 = new Point(0, control.Height - 1);
            Point P3 = new Point(control.Width - 1, 0);
            Point P4 = new Point(control.Width - 1, control.Height - 1);
            Pen PenL, PenD;
            if (concave) {
                PenL = new Pen(VisualStyleManager.Control3DDarkSideColor);
                PenD = new Pen(VisualStyleManager.Control3DLightSideColor);
            } else {
                PenL = new Pen(VisualStyleManager.Control3DLightSideColor);
                PenD = new Pen(VisualStyleManager.Control3DDarkSideColor);
            }
            args.Graphics.DrawLine(PenL, P1, P3);
            args.Graphics.DrawLine(PenL, P1, P2);
            args.Graphics.DrawLine(PenD, P4, P2);
            args.Graphics.DrawLine(PenD, P4, P3);
        }

        /// <summary>
        /// Width - 1 and Height - 1 keep the outline inside the control, since DrawRectangle covers
        /// width + 1 pixels.
        /// </summary>
        public static void PaintSingleBorders(Control control, PaintEventArgs args, Color color)
        {
            Pen pen = new Pen(color);
            args.Graphics.DrawRectangle(pen, 0, 0, control.Width - 1, control.Height - 1);
        }

        public static void DrawContextMenuItems(ContextMenuStrip menu, DrawItemEventArgs e, bool drawarrowup = false)
        {
            // Requires e.Index to be a valid index into menu.Items. The state is widened from the
            // item itself: a disabled item gains Disabled and Grayed, and only an enabled item can
            // gain Selected.
            System.Windows.Forms.DrawItemState dis = e.State;
            if (!menu.Items[e.Index].Enabled) {
                dis |= DrawItemState.Disabled;
                dis |= DrawItemState.Grayed;
            } else if (menu.Items[e.Index].Selected) {
                dis |= DrawItemState.Selected;
            }
            // Selected items clear to the selection color and others to the menu back color;
            // disabled items also switch to the theme's disabled text color.
            if (dis.HasFlag(DrawItemState.Selected)) {
                e.Graphics.Clear(VisualStyleManager.ItemSelectionColor);
            } else {
                e.Graphics.Clear(menu.BackColor);
            }
            System.Drawing.Color defforecolor = e.ForeColor;
            if (dis.HasFlag(DrawItemState.Disabled)) {
                defforecolor = VisualStyleManager.MainDisabledTextColor;
            }
            // Draw Image and Text
            System.Drawing.Rectangle newbounds = menu.Items[e.Index].Bounds;
            // The bounds are rebuilt at the origin with the item's size, so image and text are
            // placed as if e.Graphics starts at the item's top-left corner; DrawValueItem then
            // gets offset 2, textoffset 7 and imageoffset 0.
            newbounds = new Rectangle(0, 0, newbounds.Width, newbounds.Height);
            System.Windows.Forms.DrawItemEventArgs newargs = new System.Windows.Forms.DrawItemEventArgs(e.Graphics, e.Font, newbounds, e.Index, dis, defforecolor, e.BackColor);
            Image image = menu.Items[e.Index].Image;
            string text = menu.Items[e.Index].Text;
            SystemVariable.VisualStyleManager.DrawValueItem(menu, newargs,
                text, image, 2, 7, 0);
            // Draw UP-ARROW navigation for Storage item
            if (drawarrowup) {
                // The arrow box is 5 by 8 and centered vertically: for a 22-pixel item, y =
                // Bounds.Y + 7. x is Bounds.X + 3, pushed right past the image when there is one.
                int h = 8;
                int w = 5;
                int x = e.Bounds.X + 2 + 1;
                int y = e.Bounds.Y + (e.Bounds.Height - h) / 2;
                if (image!=null)
                    x += image.Width;
                Rectangle intBounds = new Rectangle(x, y, w, h);
                System.Windows.Forms.DrawItemEventArgs argsarrow = new System.Windows.Forms.DrawItemEventArgs(newargs.Graphics, newargs.Font, intBounds, newargs.Index, newargs.State, newargs.ForeColor, newargs.BackColor);
                DrawContextMenuStorageItemArrow(menu, argsarrow);
            }
        }

        /// <summary>
        /// Draws a vertical shaft at Bounds.X + 2, the middle of a 5-wide box, from Bounds.Y to
        /// Bounds.Y + Height, with a triangle on top. With the box at x 3, the shaft is on x = 5
        /// and the triangle is (5,y), (3,y+2), (7,y+2), outlined and then filled in the foreground
        /// color.
        /// </summary>
        public static void DrawContextMenuStorageItemArrow(ContextMenuStrip menu, System.Windows.Forms.DrawItemEventArgs e)
        {
            int x = e.Bounds.X + 2;
            int y = e.Bounds.Y;
            Point p1 = new Point(x, y); // top (arrowhead)
            Pen pen = new Pen(e.ForeColor);
            e.Graphics.DrawLine(pen, p1, new Point(x, y + e.Bounds.Height));
            Point p2 = new Point(p1.X - 2, p1.Y + 2); // left point
            Point p3 = new Point(p1.X + 2, p1.Y + 2); // right point
            Point[] trianglePoints = { p1, p2, p3 };
            e.Graphics.DrawPolygon(pen, trianglePoints);
            e.Graphics.FillPolygon(pen.Brush, trianglePoints);
        }
    }
}
