/*
 * Form helpers: one shows a tooltip beside or under a control and then focuses that control, the
 * other returns the bounds of the screen the form is on.
 */
using System.Drawing;
using System.Windows.Forms;

namespace lanneren.Drive
{
    /// <summary>
    /// Класс расширений для формы
    /// </summary>
    public static class FormExtension
    {
        public enum ToolTipGravity
        {
            Right,
            BottomEnd
        };

        /// <summary>
        /// Отображение тултипа для формы
        /// </summary>
        /// <param name="f">Форма</param>
        /// <param name="text">Текст тултипа</param>
        /// <param name="control">Контрол для привязки</param>
        /// <param name="title">Заголовок</param>
        /// <param name="icon">Иконка</param>
        /// <param name="duration">Время отображения</param>
        /// <param name="toolTipGravity">Крепление</param>
        public static void ShowToolTip(this Form f, string text, Control control, string title = "Внимание", ToolTipIcon icon =
            ToolTipIcon.Warning, int duration = 5000, ToolTipGravity toolTipGravity = ToolTipGravity.Right)
        {
            // Each call creates its own ToolTip, which stays alive until the form is disposed.
            ToolTip toolTip = new ToolTip
            {
                ToolTipIcon = icon,
                ToolTipTitle = title
            };

            f.Disposed += (s, e) => toolTip?.Dispose();

            int x = 0, y = 0;
            switch(toolTipGravity)
            {
                case ToolTipGravity.Right:
                    x = control.Width;
                    break;
                case ToolTipGravity.BottomEnd:
                    // BottomEnd puts the tip 3 px below the control, with its left edge one
                    // measured text width to the left of the control's left edge.
                    x = -TextRenderer.MeasureText(text, control.Font).Width;
                    y = control.Height + 3;
                    break;
            }

            // Coordinates are relative to the control, and the tip hides after duration
            // milliseconds.
            toolTip.Show(text, control, x, y, duration);
            control.Focus();
        }

        public static Rectangle GetScreenRectangle(this Form form)
        {
            // Screen.FromControl picks the screen that holds the largest part of the form.
            return Screen.FromControl(form).Bounds;
        }
    }
}
