/*
 * Owner-draws a list box whose items wrap their text to the list width and have variable heights,
 * with alternating row shading, focus-dependent selection colors and a translucent hover overlay.
 * OnMeasureItem measures each item's wrapped text and adds vertical padding, and OnDrawItem paints
 * within those bounds using the same padding. Mouse moves update the hovered row, and leaving the
 * control clears it. CalculateHeightForWidth reuses OnMeasureItem to total the item heights for a
 * given width, so the editing control can size its popup before showing the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pelvira.Architecture.Controls.DataGridViewMultilineComboBox
{
    using Graphics = System.Drawing.Graphics; // not the Pelvira.Graphics namespace
    internal partial class DataGridViewMultilineComboBoxEditingControl
    {
        /// <summary>
        /// Расширенный лист-бокс.
        /// </summary>
        private class ListBoxEx : ListBox
        {
            /// <summary>
            /// Pixels of space above the text in each row. OnMeasureItem adds 6 (this value on both
            /// sides) to the measured height, and OnDrawItem moves the text down by this value and
            /// shortens its rectangle by 6.
            /// </summary>
            private const int ListBoxItemPadding = 3;

            /// <summary>
            /// Shading for even-indexed unselected rows, computed once in the constructor from
            /// SystemColors.Window.
            /// </summary>
            private Brush _evenItemBackgroundBrush;

            /// <summary>
            /// A value of -1 means no row is hovered. The setter keeps this field either -1 or a
            /// valid item index.
            /// </summary>
            private int _hotTrackedIndex = -1;

            /// <summary>
            /// Конструктор расширенного редактора.
            /// </summary>
            public ListBoxEx()
            {
                _evenItemBackgroundBrush = GetListBoxEvenItemBackgroundBrush();
                DrawMode = DrawMode.OwnerDrawVariable;
                DoubleBuffered = true;
                CreateControl();
            }

            /// <summary>
            /// On a change, the setter invalidates the old row and the new row, so only those two
            /// repaint. A value outside 0..Items.Count-1 is stored as -1, so OnDrawItem can't match
            /// an out-of-range index.
            /// </summary>
            private int HotTrackedIndex
            {
                get { return _hotTrackedIndex; }
                set
                {
                    if (_hotTrackedIndex != value)
                    {
                        if (_hotTrackedIndex >= 0 && _hotTrackedIndex < Items.Count)
                        {
                            Invalidate(GetItemRectangle(_hotTrackedIndex));
                        }

                        _hotTrackedIndex = value;
                        if (_hotTrackedIndex >= 0 && _hotTrackedIndex < Items.Count)
                        {
                            Invalidate(GetItemRectangle(_hotTrackedIndex));
                            return;
                        }

                        _hotTrackedIndex = -1;
                    }
                }
            }

            /// <summary>
            /// Moves each channel of the window color by up to 24: darker in most cases, and
            /// lighter only when all three channels are below 32. A channel's shift shrinks with
            /// its distance below the brightest channel. White (255,255,255) becomes (231,231,231),
            /// black becomes (24,24,24), and a channel 255 below the brightest one stays unchanged.
            /// </summary>
            private static Brush GetListBoxEvenItemBackgroundBrush()
            {
                int red = Convert.ToInt32(SystemColors.Window.R);
                int green = Convert.ToInt32(SystemColors.Window.G);
                int blue = Convert.ToInt32(SystemColors.Window.B);
                int brightest = Math.Max(Math.Max(red, green), blue);
                int maxShift = 24;
                int shiftSign = (red < 32 && green < 32 && blue < 32) ? 1 : -1;
                red += (int) Math.Round((1.0 - ((double) (brightest - red) / 255.0))
                                        * (double) maxShift) * shiftSign;
                green += (int) Math.Round((1.0 - ((double) (brightest - green) / 255.0))
                                         * (double) maxShift) * shiftSign;
                blue += (int) Math.Round((1.0 - ((double) (brightest - blue) / 255.0))
                                         * (double) maxShift) * shiftSign;
                return new SolidBrush(Color.FromArgb(red, green, blue));
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                // IndexFromPoint gives -1 (ListBox.NoMatches) when no item is under the pointer,
                // and the setter keeps that as -1.
                HotTrackedIndex = IndexFromPoint(e.Location);
                base.OnMouseMove(e);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                HotTrackedIndex = -1;
                base.OnMouseLeave(e);
            }

            protected override void OnGotFocus(EventArgs e)
            {
                // OnDrawItem chooses the selected row's color by Focused, so that row is repainted
                // whenever focus arrives or leaves.
                if (SelectedIndex >= 0)
                {
                    RefreshItem(SelectedIndex);
                }

                base.OnGotFocus(e);
            }

            protected override void OnLostFocus(EventArgs e)
            {
                if (SelectedIndex >= 0)
                {
                    RefreshItem(SelectedIndex);
                }

                base.OnLostFocus(e);
            }

            /// <summary>
            /// Paints in layers: first the background (selection color, even-row shade or window
            /// color), then a 48-alpha Highlight overlay on the hovered row, then the text.
            /// </summary>
            protected override void OnDrawItem(DrawItemEventArgs e)
            {
                if (e.Index >= 0 && e.Index < Items.Count)
                {
                    bool isEvenRow = e.Index % 2 == 0;
                    Brush brush = SystemBrushes.WindowText;
                    if ((e.State & DrawItemState.Selected) != DrawItemState.None)
                    {
                        if (Focused)
                        {
                            e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                        }
                        else
                        {
                            e.Graphics.FillRectangle(SystemBrushes.ControlDark, e.Bounds);
                        }

                        brush = SystemBrushes.HighlightText;
                    }
                    else if (isEvenRow)
                    {
                        e.Graphics.FillRectangle(_evenItemBackgroundBrush, e.Bounds);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                    }

                    if (e.Index == HotTrackedIndex)
                    {
                        SolidBrush hotTrackBrush = new SolidBrush(Color.FromArgb(48, SystemColors.Highlight));
                        e.Graphics.FillRectangle(hotTrackBrush, e.Bounds);
                    }

                    Rectangle paintTextRect = e.Bounds;
                    paintTextRect.Y += ListBoxItemPadding;
                    paintTextRect.Height -= 6;
                    e.Graphics.DrawString(GetItemText(Items[e.Index]), Font, brush, paintTextRect, StringFormat.GenericDefault);
                }
            }

            protected override void OnMeasureItem(MeasureItemEventArgs e)
            {
                if (e.Index >= 0 && e.Index < Items.Count)
                {
                    int wrapWidth = e.ItemWidth;
                    // A width of zero or less means the caller gave none, so the text wraps to the
                    // control's width instead: ClientRectangle when the scrollbar is always shown,
                    // otherwise Bounds.
                    if (wrapWidth <= 0)
                    {
                        if (ScrollAlwaysVisible)
                        {
                            wrapWidth = ClientRectangle.Width;
                        }
                        else
                        {
                            wrapWidth = Bounds.Width;
                        }
                    }

                    string itemText = GetItemText(Items[e.Index]);
                    // Example: text measuring 120.4 x 40.2 becomes 121 x 41 after Size.Ceiling, so
                    // the row is 47 high. Any height above 255 is clamped to 255.
                    Size size = Size.Ceiling(e.Graphics.MeasureString(itemText, Font, wrapWidth, StringFormat.GenericDefault));
                    e.ItemWidth = size.Width;
                    e.ItemHeight = size.Height + 6;
                    if (e.ItemHeight > 255)
                    {
                        e.ItemHeight = 255;
                    }
                }
            }

            /// <summary>
            /// Totals item heights measured at the given width until the total reaches maxHeight.
            /// Rows of 47 with maxHeight 100 give 47, then 94, then 141, which is at least 100, so
            /// it returns 100 with notEnoughRoomForItems set. A total exactly equal to maxHeight
            /// also counts as not enough room. An empty list returns 0.
            /// </summary>
            public int CalculateHeightForWidth(int width, int maxHeight, out bool notEnoughRoomForItems)
            {
                int totalHeight = 0;
                int count = Items.Count;
                if (count > 0)
                {
                    using (Graphics graphics = CreateGraphics())
                    for (int i = 0; i < count; i++)
                    {
                        MeasureItemEventArgs meae = new MeasureItemEventArgs(graphics, i);
                        meae.ItemWidth = width;
                        OnMeasureItem(meae);
                        totalHeight += meae.ItemHeight;
                        if (totalHeight >= maxHeight)
                        {
                            notEnoughRoomForItems = true;
                            return maxHeight;
                        }
                    }
                }

                notEnoughRoomForItems = false;
                return totalHeight;
            }
        }
    }
}
