/*
 * The form hides itself with a timed fade-and-slide, and custom Paint handlers draw rounded button
 * outlines. FadeOut runs one WinForms timer held in _animator. Each tick lowers Opacity and moves
 * the window 2 px toward the docked taskbar edge. At zero opacity it may switch back to the main
 * panel, saves typed login data, hides the form and clears _animator so a later fade can start.
 * The paint handlers build the same four-arc rounded path from Animation.GetButtonCornerRadius().
 * CheckOfflineCache fills a cached list of recent authentications and reveals the offline login
 * link when any exist.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DokanNet.Logging;
using MediatR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Windows.UI.Notifications;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using lanneren.Drive;
using Newtonsoft.Json;
using File = System.IO.File;

namespace lanneren.Drive
{
    public partial class MainForm : Form
    {
        private void FadeOut()
        {
            _logger.LogDebug("FadeOut");

            // A non-null _animator means a fade is already running, so repeated calls return here
            // instead of stacking timers; _isBlockFadeOut suppresses the fade entirely.
            if (_isBlockFadeOut || _animator != null) return;
            _animator = new Timer { Interval = Animation._interval };
            _animator.Tick += (ss, ee) =>
            {
                // Each tick removes _opacityDelta, so a fade from 1.0 takes about 1/_opacityDelta
                // ticks; for example, a delta of 0.1 gives about ten ticks and a 20 px slide.
                if (Opacity > 0)
                {
                    Opacity -= Animation._opacityDelta;
                    // The dock is queried on every tick, and the sign of each shift moves the
                    // window toward that edge; any other dock value leaves Location unchanged.
                    switch (TaskBarHelper.GetTaskBarDock())
                    {
                        case TaskBarDock.Left:
                            Location = new Point(Location.X - 2, Location.Y);
                            break;
                        case TaskBarDock.Top:
                            Location = new Point(Location.X, Location.Y - 2);
                            break;
                        case TaskBarDock.Right:
                            Location = new Point(Location.X + 2, Location.Y);
                            break;
                        case TaskBarDock.Bottom:
                            Location = new Point(Location.X, Location.Y + 2);
                            break;
                    }
                }
                else
                {
                    // Pin the value to exactly 0 before finishing, since the last decrement may
                    // have gone below zero.
                    Opacity = 0;
                    _animator.Stop();
                    // The timer is disposed from inside its own Tick handler; the field is cleared
                    // only after Hide, at the end of this branch.
                    _animator.Dispose();
                    // Only the first matching branch runs. Settings and project selection fall
                    // back to the main panel only when their back button is visible and enabled.
                    // Project selection also needs a project chosen once for the current server
                    // URL; otherwise the same panel is shown on the next open.
                    if (tlpProfile.Visible)
                    {
                        tlpProfile.Visible = false;
                        tlpMain.Visible = true;
                    }
                    else if (tlpSettings.Visible && pbBack1.Visible && pbBack1.Enabled)
                    {
                        tlpSettings.Visible = false;
                        tlpMain.Visible = true;
                    }
                    else if (tlpSelectProject.Visible && _serverInfoManager.GetIsProjectSelectedOnce(DefaultSettings.ServerUrl) && pbBack2.Visible && pbBack2.Enabled)
                    {
                        tlpSelectProject.Visible = false;
                        tlpMain.Visible = true;
                    }
                    else if (tlpLogin.Visible)
                    {
                        // The login panel stays visible; only non-empty server and login texts are
                        // recorded for later reuse.
                        bool isDirterd = false; // to track if something has changed for saving UserFriendlyInfo
                        string serverOnTextBox = GetServerFromTextBox();
                        if (!String.IsNullOrEmpty(serverOnTextBox)) // check empty, same for login
                        {
                            _service.AddServer(serverOnTextBox);
                            isDirterd = true;
                        }

                        string loginOnTextBox = GetLoginFromTextBox();
                        if (!String.IsNullOrEmpty(loginOnTextBox))
                        {
                            _service.AddLogin(loginOnTextBox);
                            isDirterd = true;
                        }

                        // The save and autocomplete refresh happen only when at least one value
                        // was added, so two empty boxes cause no write.
                        if (isDirterd)
                        {
                            _service.SaveUserFriendlyInfo();
                            UpdateAutoCompleteCustomSource();
                        }
                    }

                    Hide();
                    // Resetting to null reopens the guard at the top of FadeOut.
                    _animator = null;
                }
            };
            _animator.Start();
        }

        /// <summary>
        /// Paint handler that only strokes an outline in the background color; sender must be a
        /// Button, or the null from the as cast throws on .Size.
        /// </summary>
        private void ButtonPaintBackground(object sender, PaintEventArgs e)
        {
            ButtonPaint(e, Colors.Background, (sender as Button).Size);
        }

        /// <summary>
        /// AddArc takes the corner radius as the width and height of each arc box. The offset pulls
        /// the right and bottom edges inward so the 2 px pen is not clipped. For example, a 100x40
        /// button with radius 10 and offset 2 puts the right arcs at x=88..98 and the bottom arcs
        /// at y=28..38.
        /// </summary>
        private void ButtonPaint(PaintEventArgs e, Color borderColor, Size size, int offset = 2)
        {
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            var rect = new Rectangle(new Point(), size);
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Start angles 180, 270, 0 and 90 trace the top-left, top-right, bottom-right and
                // bottom-left corners clockwise; CloseFigure joins the last arc back to the first.
                path.AddArc(rect.X, rect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                path.AddArc(rect.X + rect.Width - offset - Animation.GetButtonCornerRadius(), rect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                path.AddArc(rect.X + rect.Width - offset - Animation.GetButtonCornerRadius(), rect.Y + rect.Height - offset - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                path.AddArc(rect.X, rect.Y + rect.Height - offset - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                path.CloseFigure();
                using (Pen p = new Pen(borderColor, 2))
                {
                    g.DrawPath(p, path);
                }
            }
        }

        private void ButtonPaintBackgroundAccent(object sender, PaintEventArgs e)
        {
            ButtonPaint(e, Colors.BackgroundAccent, (sender as Button).Size);
        }

        /// <summary>
        /// Repaints the whole button face, including hover, press, centered text and border, from
        /// state read at paint time.
        /// </summary>
        private void SecondaryButtonPaint(object sender, PaintEventArgs e)
        {
            Button button = sender as Button;
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            var rect = new Rectangle(new Point(), button.Size);
            using (var brush = new SolidBrush(button.BackColor))
            {
                // The fill extends 1 px past each edge to cover whatever the default rendering
                // left behind.
                g.FillRectangle(brush, rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);
            }

            // The client rectangle is converted to screen coordinates because Cursor.Position is
            // in screen coordinates.
            bool containsMouse = button.RectangleToScreen(rect).Contains(Cursor.Position);
            bool mouseDown = containsMouse && MouseButtons == MouseButtons.Left;
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                int offset = 1;
                // With offset 1, the top arcs start 1 px down and the bottom arcs sit 2 px higher,
                // so this shape is shorter than the one ButtonPaint draws.
                path.AddArc(rect.X, rect.Y + 1, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                path.AddArc(rect.X + rect.Width - offset - Animation.GetButtonCornerRadius(), rect.Y + 1, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                path.AddArc(rect.X + rect.Width - offset - Animation.GetButtonCornerRadius(), rect.Y + rect.Height - offset - Animation.GetButtonCornerRadius() - 2, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                path.AddArc(rect.X, rect.Y + rect.Height - offset - Animation.GetButtonCornerRadius() - 2, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                path.CloseFigure();
                if (mouseDown)
                {
                    using (SolidBrush brush2 = new SolidBrush(button.FlatAppearance.MouseDownBackColor))
                    {
                        g.FillPath(brush2, path);
                    }
                }

                int padding = Animation.GetButtonCornerRadius() / 4;
                Size textSize = TextRenderer.MeasureText(button.Text, button.Font);
                using (SolidBrush brush2 = new SolidBrush(containsMouse ? Colors.ButtonFocused : button.ForeColor))
                {
                    // The text is centered with integer division; for example, width 120 and text
                    // width 40 give x=40.
                    g.DrawString(button.Text, button.Font, brush2, new PointF(rect.X + (rect.Width - textSize.Width) / 2, rect.Y + (rect.Height - textSize.Height) / 2));
                }

                // On hover the border turns ButtonFocused and thickens from 1 to 2 px.
                using (Pen p = new Pen(containsMouse ? Colors.ButtonFocused : Colors.ButtonNormal, containsMouse ? 2 : 1))
                {
                    g.DrawPath(p, path);
                }
            }
        }

        /// <summary>
        /// Draws an icon-plus-text button with a Warning-colored border; button.Image must be set,
        /// since its size drives the layout.
        /// </summary>
        private void ButtonPaintWarning(object sender, PaintEventArgs e)
        {
            Button button = sender as Button;
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            var rect = new Rectangle(new Point(), button.Size);
            using (var brush = new SolidBrush(button.BackColor))
            {
                g.FillRectangle(brush, rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);
            }

            bool containsMouse = button.RectangleToScreen(rect).Contains(Cursor.Position);
            bool mouseDown = containsMouse && MouseButtons == MouseButtons.Left;
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                int offset = 2;
                path.AddArc(rect.X, rect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                path.AddArc(rect.X + rect.Width - offset - Animation.GetButtonCornerRadius(), rect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                path.AddArc(rect.X + rect.Width - offset - Animation.GetButtonCornerRadius(), rect.Y + rect.Height - offset - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                path.AddArc(rect.X, rect.Y + rect.Height - offset - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                path.CloseFigure();
                if (mouseDown)
                {
                    using (SolidBrush brush2 = new SolidBrush(button.FlatAppearance.MouseDownBackColor))
                    {
                        g.FillPath(brush2, path);
                    }
                }
                
                int padding = Animation.GetButtonCornerRadius() / 4;
                // The image is drawn at its natural pixel size, 2*padding from the left and
                // vertically centered. With radius 16, padding is 4, so the image starts at x=8
                // and the text at 8 + image width + 4.
                g.DrawImage(button.Image, new Rectangle(rect.X + padding + padding, rect.Y + (rect.Height - button.Image.Height) / 2, button.Image.Width, button.Image.Height), new Rectangle(0, 0, button.Image.Width, button.Image.Height), GraphicsUnit.Pixel);
                Size textSize = TextRenderer.MeasureText(button.Text, button.Font);
                using (SolidBrush brush2 = new SolidBrush(button.ForeColor))
                {
                    g.DrawString(button.Text, button.Font, brush2, new PointF(rect.X + padding + padding + button.Image.Width + padding, rect.Y + (rect.Height - textSize.Height) / 2));
                }

                // Unlike SecondaryButtonPaint, the border color and width stay the same on hover.
                using (Pen p = new Pen(Colors.Warning, 1))
                {
                    g.DrawPath(p, path);
                }
            }
        }

        public void CheckOfflineCache(string dbGuid, string userSysId)
        {
            _logger.LogDebug($"CheckOfflineCache: dbGuid={dbGuid}, userSysId={userSysId}");

            // The list is loaded only while it is null or empty, so once it is filled, later calls
            // with a different dbGuid or userSysId reuse the earlier matches.
            if (_recentAuthentications == null || !_recentAuthentications.Any())
            {
                _recentAuthentications = _recentAuthenticationService.RecentAuthentications.Where(a => a.DbGuid == dbGuid && a.UserSysId == userSysId).ToList();
            }

            // The link is turned on only when it is both hidden and disabled. A link that is
            // visible but disabled is left unchanged, and this method never hides it.
            if (_recentAuthentications.Any() && !llLoginOffline.Visible && !llLoginOffline.Enabled)
                llLoginOffline.Visible = llLoginOffline.Enabled = true;
        }
    }
}
