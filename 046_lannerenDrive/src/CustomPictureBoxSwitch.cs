/*
 * Shows an on/off switch as a picture and animates it between states by stepping through bitmap
 * frames from the project's resources. Enable and Disable both go to Animate, which starts a
 * Windows Forms timer. On each tick the timer disposes the current Image, assigns the next frame
 * chosen by the display scale and the frame index kept in the timer's Tag, and repaints. At the
 * end of the sequence the resting on or off picture is set, the timer is torn down and
 * AnimationEnds is raised. OnPaint stretches whatever Image holds over the client area, so frames
 * of any pixel size fill the control.
 */
using lanneren.Drive.Properties;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace lanneren.Drive
{
    /// <summary>
    /// Кнопка переключателя со скругленными краями
    /// </summary>
    public class CustomPictureBoxSwitch : PictureBox
    {
        #region Fields

        /// <summary>
        /// Milliseconds between animation frames. At 96 dpi enabling takes nine ticks, so the final
        /// picture and AnimationEnds come about 180 ms after the call.
        /// </summary>
        private const int _interval = 20;
        /// <summary>
        /// Non-null only while an animation runs, so it doubles as the busy flag checked by
        /// Animate. Between ticks its Tag carries the index of the next frame to show.
        /// </summary>
        private Timer _timer;

        #endregion Fields

        #region Events

        /// <summary>
        /// Событие, вызываемое после завершения анимации
        /// </summary>
        public event Action AnimationEnds;

        #endregion Events

        /// <summary>
        /// Конструктор
        /// </summary>
        public CustomPictureBoxSwitch() => DoubleBuffered = true;

        /// <summary>
        /// Outside the designer, fills the background and then stretches Image over the client
        /// area. The designer keeps the stock PictureBox painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Design mode falls back to stock PictureBox painting; the custom path below ignores
            // SizeMode and always stretches the image.
            if (DesignMode)
                base.OnPaint(pe);
            else
            {
                Graphics graphics = pe.Graphics;
                Rectangle rectangle = ClientRectangle;

                // The background is filled first so that transparent pixels of the frame show
                // BackColor; the fill stops one pixel short of the right and bottom edges.
                using(SolidBrush solidBrush = new SolidBrush(BackColor))
                    graphics.FillRectangle(solidBrush, rectangle.X, rectangle.Y,
                        rectangle.Width - 1, rectangle.Height - 1);

                // The whole source bitmap is scaled into ClientRectangle regardless of aspect
                // ratio; with no Image only the background is drawn.
                if(Image != null)
                    graphics.DrawImage(Image, rectangle, new Rectangle(0, 0, Image.Width, Image.Height),
                        GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Включить
        /// </summary>
        public void Enable() => Animate(true);

        /// <summary>
        /// Выключить
        /// </summary>
        public void Disable() => Animate(false);

        #region Private methods

        /// <summary>
        /// Анимация переключателя
        /// </summary>
        /// <param name="enable">Включить</param>
        private void Animate(bool enable)
        {
            // A call made while an animation is running is dropped, not queued: the state it asked
            // for is not reached, and no extra AnimationEnds is raised for it.
            if(_timer != null)
                return;

            // A new timer is created for each animation and disposed when it finishes; the tick
            // handler below closes over this enable flag, so the direction is fixed for the whole
            // run.
            _timer = new Timer { Interval = _interval };

            // Enabling counts the frame index up from 1. Disabling starts at the last frame for
            // the current scale (8, 11, 12 or 13) and counts down, so the same frames play in
            // reverse. Outside the four ranges Tag stays null when disabling, but the tick handler
            // never reads it, because it exits first for exactly those scales.
            if(enable)
                _timer.Tag = 1;
            else
            {
                // Для разных размеров Windows 10 используем разные картинки анимации, для показанных четырёх вариантов размера
                if(DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) // 96 dpi
                    _timer.Tag = 8;
                else if(DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) // 120 dpi
                    _timer.Tag = 11;
                else if(DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) // 144 dpi
                    _timer.Tag = 12;
                else if(DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) // 168 dpi
                    _timer.Tag = 13;
            }

            // Runs on the UI thread at each tick. The scale ranges overlap at their edges and the
            // first match wins, e.g. a factor of 1.05 uses the 96 dpi frames.
            _timer.Tick += (s, e) =>
            {
                // No frames exist for other scales; the picture is kept as it is.
                if(!(DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.76))
                {
                    // For a scale with no frames the run ends on the first tick without touching
                    // Image, and AnimationEnds is still raised, so callers get the completion
                    // signal either way.
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;

                    AnimationEnds?.Invoke();

                    return;
                }

                // Index of the frame to show on this tick, read before the old picture is
                // released.
                int tag = (int)_timer.Tag;

                // The current Image is disposed before the next one is set, so the control treats
                // any bitmap placed in Image as its own: an image assigned from outside is
                // disposed at the next tick and must not be used elsewhere.
                var tmpImage = Image;
                base.Image = null;
                tmpImage?.Dispose();

                #region Image animation section

                // Для разных размеров Windows 10 используем разные картинки анимации, для показанных четырёх вариантов размера
                if(DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) // 96 dpi
                {
                    // At 96 dpi frames 1 to 8 exist, and indices 0 and 9 are the two ends of the
                    // run. Enabling from Tag 1 shows frames 01 through 08 and then reaches 9;
                    // disabling from Tag 8 shows 08 through 01 and then reaches 0.
                    switch(tag)
                    {
                        case 1:
                            base.Image = Resources.toggleOffOnWide24_01;
                            break;

                        case 2:
                            base.Image = Resources.toggleOffOnWide24_02;
                            break;

                        case 3:
                            base.Image = Resources.toggleOffOnWide24_03;
                            break;

                        case 4:
                            base.Image = Resources.toggleOffOnWide24_04;
                            break;

                        case 5:
                            base.Image = Resources.toggleOffOnWide24_05;
                            break;

                        case 6:
                            base.Image = Resources.toggleOffOnWide24_06;
                            break;

                        case 7:
                            base.Image = Resources.toggleOffOnWide24_07;
                            break;

                        case 8:
                            base.Image = Resources.toggleOffOnWide24_08;
                            break;

                        // Reached one step past the last frame in either direction, so the timer
                        // is stopped before the resting picture is swapped in.
                        case 0:
                        case 9:
                            _timer.Stop();

                            var tmpImage2 = Image;
                            base.Image = null;
                            tmpImage2?.Dispose();

                            // The resting picture follows the direction captured when the
                            // animation started, not the index that was reached.
                            if(enable)
                                base.Image = Resources.toggleOnWide24;
                            else
                                base.Image = Resources.toggleOffWide24;

                            // Repaints here because the return below skips the shared Invalidate
                            // at the end of the tick.
                            Invalidate();

                            // Clearing the field is what lets the next Enable or Disable start. It
                            // happens before AnimationEnds, so a handler may call Enable or
                            // Disable again right away.
                            _timer.Dispose();
                            _timer = null;

                            // Raised on the UI thread once the resting picture is in place.
                            AnimationEnds?.Invoke();

                            return;
                    }

                    // Анимируем добавляя или удаляя схему индекса картинки
                    if(enable)
                        tag = Math.Min(tag + 1, 9);
                    else
                        tag = Math.Max(tag - 1, 0);
                }
                else if(DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) // 120 dpi
                {
                    // At 120 dpi frames 1 to 11 exist and 12 is the upper end, so enabling shows
                    // eleven frames and takes twelve ticks, about 240 ms.
                    switch(tag)
                    {
                        case 1:
                            base.Image = Resources.toggleOffOnWide30_01;
                            break;

                        case 2:
                            base.Image = Resources.toggleOffOnWide30_02;
                            break;

                        case 3:
                            base.Image = Resources.toggleOffOnWide30_03;
                            break;

                        case 4:
                            base.Image = Resources.toggleOffOnWide30_04;
                            break;

                        case 5:
                            base.Image = Resources.toggleOffOnWide30_05;
                            break;

                        case 6:
                            base.Image = Resources.toggleOffOnWide30_06;
                            break;

                        case 7:
                            base.Image = Resources.toggleOffOnWide30_07;
                            break;

                        case 8:
                            base.Image = Resources.toggleOffOnWide30_08;
                            break;

                        case 9:
                            base.Image = Resources.toggleOffOnWide30_09;
                            break;

                        case 10:
                            base.Image = Resources.toggleOffOnWide30_10;
                            break;

                        case 11:
                            base.Image = Resources.toggleOffOnWide30_11;
                            break;

                        // Same ending as in the 96 dpi branch, using the resting pictures for this
                        // size.
                        case 0:
                        case 12:
                            _timer.Stop();

                            var tmpImage2 = Image;
                            base.Image = null;
                            tmpImage2?.Dispose();

                            if(enable)
                                base.Image = Resources.toggleOnWide30;
                            else
                                base.Image = Resources.toggleOffWide30;

                            Invalidate();

                            _timer.Dispose();
                            _timer = null;

                            AnimationEnds?.Invoke();

                            return;
                    }

                    // Анимируем добавляя или удаляя схему индекса картинки
                    if(enable)
                        tag = Math.Min(tag + 1, 12);
                    else
                        tag = Math.Max(tag - 1, 0);
                }
                else if(DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) // 144 dpi
                {
                    // At 144 dpi frames 1 to 12 exist and 13 is the upper end; disabling starts
                    // from 12, as set in Animate.
                    switch(tag)
                    {
                        case 1:
                            base.Image = Resources.toggleOffOnWide36_01;
                            break;

                        case 2:
                            base.Image = Resources.toggleOffOnWide36_02;
                            break;

                        case 3:
                            base.Image = Resources.toggleOffOnWide36_03;
                            break;

                        case 4:
                            base.Image = Resources.toggleOffOnWide36_04;
                            break;

                        case 5:
                            base.Image = Resources.toggleOffOnWide36_05;
                            break;

                        case 6:
                            base.Image = Resources.toggleOffOnWide36_06;
                            break;

                        case 7:
                            base.Image = Resources.toggleOffOnWide36_07;
                            break;

                        case 8:
                            base.Image = Resources.toggleOffOnWide36_08;
                            break;

                        case 9:
                            base.Image = Resources.toggleOffOnWide36_09;
                            break;

                        case 10:
                            base.Image = Resources.toggleOffOnWide36_10;
                            break;

                        case 11:
                            base.Image = Resources.toggleOffOnWide36_11;
                            break;

                        case 12:
                            base.Image = Resources.toggleOffOnWide36_12;
                            break;

                        case 0:
                        case 13:
                            _timer.Stop();

                            var tmpImage2 = Image;
                            base.Image = null;
                            tmpImage2?.Dispose();

                            if(enable)
                                base.Image = Resources.toggleOnWide36;
                            else
                                base.Image = Resources.toggleOffWide36;

                            Invalidate();

                            _timer.Dispose();
                            _timer = null;

                            AnimationEnds?.Invoke();

                            return;
                    }

                    // Анимируем добавляя или удаляя схему индекса картинки
                    if(enable)
                        tag = Math.Min(tag + 1, 13);
                    else
                        tag = Math.Max(tag - 1, 0);
                }
                else if(DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) // 168 dpi
                {
                    // At 168 dpi frames 1 to 13 exist and 14 is the upper end; disabling starts
                    // from 13.
                    switch(tag)
                    {
                        case 1:
                            base.Image = Resources.toggleOffOnWide42_01;
                            break;

                        case 2:
                            base.Image = Resources.toggleOffOnWide42_02;
                            break;

                        case 3:
                            base.Image = Resources.toggleOffOnWide42_03;
                            break;

                        case 4:
                            base.Image = Resources.toggleOffOnWide42_04;
                            break;

                        case 5:
                            base.Image = Resources.toggleOffOnWide42_05;
                            break;

                        case 6:
                            base.Image = Resources.toggleOffOnWide42_06;
                            break;

                        case 7:
                            base.Image = Resources.toggleOffOnWide42_07;
                            break;

                        case 8:
                            base.Image = Resources.toggleOffOnWide42_08;
                            break;

                        case 9:
                            base.Image = Resources.toggleOffOnWide42_09;
                            break;

                        case 10:
                            base.Image = Resources.toggleOffOnWide42_10;
                            break;

                        case 11:
                            base.Image = Resources.toggleOffOnWide42_11;
                            break;

                        case 12:
                            base.Image = Resources.toggleOffOnWide42_12;
                            break;

                        case 13:
                            base.Image = Resources.toggleOffOnWide42_13;
                            break;

                        case 0:
                        case 14:
                            _timer.Stop();

                            var tmpImage2 = Image;
                            base.Image = null;
                            tmpImage2?.Dispose();

                            if(enable)
                                base.Image = Resources.toggleOnWide42;
                            else
                                base.Image = Resources.toggleOffWide42;

                            Invalidate();

                            _timer.Dispose();
                            _timer = null;

                            AnimationEnds?.Invoke();

                            return;
                    }

                    // Анимируем добавляя или удаляя схему индекса картинки
                    if(enable)
                        tag = Math.Min(tag + 1, 14);
                    else
                        tag = Math.Max(tag - 1, 0);
                }

                #endregion Image animation section

                // Reached only after a frame was assigned, because the ending cases return
                // earlier.
                Invalidate();

                // The stepped index is boxed back into Tag for the next tick; e.g. at 96 dpi while
                // enabling, a tick that showed frame 8 stores 9, and the following tick ends the
                // run.
                _timer.Tag = tag;
            };

            // The first frame appears only at the first tick, one interval after the call; until
            // then the old picture stays.
            _timer.Start();
        }

        #endregion Private methods
    }
}
