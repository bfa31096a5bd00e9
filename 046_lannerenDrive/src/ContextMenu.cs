/*
 * Draws and drives a borderless, top-most popup menu of six rows, each an icon plus a label, with
 * no child controls: every row is painted by hand and hit-tested from the same geometry (a 3-pixel
 * margin and an icon size picked from the display scale factor). Load sizes the window and places
 * it beside the taskbar edge, and FadeIn and FadeOut animate opacity plus a 28-pixel slide on the
 * shared _animator timer, refusing to start while another fade runs. Mouse move tracks which row
 * is under the pointer and opens or closes the Servers window after a 250 ms delay. Mouse up runs
 * the row's action, and rows 1, 3 and 4 play a toggle animation on their own 21 ms timers. Flags
 * set from outside (authorization, sync, offline) rewrite the per-row disabled and checked arrays
 * and repaint. A global mouse hook and the Deactivate event both lead to FadeOut, so a click
 * outside the menu (and outside Servers while it is open) hides it.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Api;
using lanneren.Drive.Core;
using lanneren.Drive.Data;
using lanneren.Drive.Dto;
using lanneren.Drive.Entities;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using lanneren.Drive.Properties;

namespace lanneren.Drive
{
	public partial class ContextMenu : Form
	{
		/// <summary>
		/// Receives the actions this menu triggers: logout, the offline, autorun and notification
		/// switches, and notification refreshes.
		/// </summary>
		private readonly MainForm _mainForm;
		private readonly AuthorizationService _authorizationService;
		private readonly DriveItemsManager _driveItemsManager;
		private readonly RefreshTokenManager _refreshTokenManager;
		private readonly IncompatibleServersRemover _incompatibleServersRemover;
		private readonly NotificationService _notificationService;
		private readonly ILogger _logger;
		/// <summary>
		/// Resting position saved by FadeIn before it shifts the window 28 pixels toward the
		/// taskbar; the last fade-in tick snaps back to it, so rounding in the 2-pixel steps cannot
		/// leave the menu off by a few pixels.
		/// </summary>
		private int _defaultLocationX;
		private int _defaultLocationY;
		/// <summary>
		/// Set by the first FormClosing so that the second Close, issued by the fade-out timer once
		/// opacity reaches zero, is no longer cancelled.
		/// </summary>
		private bool _isFadeOut;
		/// <summary>
		/// Non-null while a fade in or fade out runs; FadeIn and FadeOut return at once while it is
		/// set, and MouseMove will not schedule the Servers submenu.
		/// </summary>
		private Timer _animator;
		/// <summary>
		/// One-shot 250 ms delay shared by two uses: opening Servers when the pointer rests on row
		/// 2, and fading Servers out when the pointer moves to another row. Only one can be pending
		/// at a time.
		/// </summary>
		private Timer _submenu;
		/// <summary>
		/// Gap in pixels between the window edge, the icon column, the text column and successive
		/// rows; Load, Paint and every mouse handler use it, so layout and hit testing match.
		/// </summary>
		private readonly int _margin = 3;
		/// <summary>
		/// Three arrays indexed by row, sized to _items in the constructor. By the actions in
		/// MouseUp: 0 logs in or out, 1 switches offline mode, 2 opens Servers, 3 switches autorun,
		/// 4 switches notifications and 5 exits.
		/// </summary>
		private bool[] _isItemFocused;
		private bool[] _isItemChecked;
		private bool[] _isItemDisabled;
		private bool _isOfflineMode;
		private bool _isForcedOffline;
		/// <summary>
		/// Tick length in milliseconds for the toggle and spinner animations, separate from
		/// Animation._interval used by the fades.
		/// </summary>
		private readonly int _interval = 21;
		/// <summary>
		/// Current spinner image index on row 2; the spinner tick wraps it to 0 after 23 on the two
		/// lowest scale bands and after 35 above them.
		/// </summary>
		private int _spinnerFrame;
		private Timer _timerSpinner;
		/// <summary>
		/// Frame counters for the toggle animations of rows 1, 3 and 4; each paired timer is
		/// non-null only while that row animates, and GetIcon switches from the static toggle to
		/// the frame image while it is.
		/// </summary>
		private int _offlineModeFrame;
		private Timer _timerOfflineMode;
		private int _autorunFrame;
		private Timer _timerAutorun;
		private int _notificationsFrame;
		private Timer _timerNotifications;
		private bool _isAuthorizationInProgress;
		private bool _isAuthorizationWithRefreshTokenInProgress;
		private bool _isDriveSynchronizationInProgress;
		/// <summary>
		/// The open Servers window, or null; cleared by its FormClosed handler. While set, row 2
		/// paints highlighted and the outside-click test also accepts clicks inside it.
		/// </summary>
		private Servers _serversForm;
		private MouseHook _mouseHook;
		/// <summary>
		/// True while the pointer is over the trash icon at the right end of row 4; a click there
		/// clears notifications instead of switching them.
		/// </summary>
		private bool _isClearNotificationsFocused;
		/// <summary>
		/// Row labels; the row count sets the window height and array sizes, and entry 0 is
		/// rewritten in Paint and FadeIn to match the authorization state.
		/// </summary>
		private string[] _items = new string[]
		{
			"Авторизоваться в системе",
			"Автономный режим",
			"Серверы",
			"Автозапуск",
			"Уведомления",
			"Выход"
		};

		/// <summary>
		/// The state arrays are built before InitializeComponent, and opacity starts at 0 so the
		/// window is invisible until FadeIn raises it.
		/// </summary>
		public ContextMenu(MainForm mainForm, AuthorizationService authorizationService, DriveItemsManager driveItemsManager, RefreshTokenManager refreshTokenManager, IncompatibleServersRemover incompatibleServersRemover, NotificationService notificationService, ILogger<ContextMenu> logger)
		{
			_mainForm = mainForm;
			_authorizationService = authorizationService;
			_driveItemsManager = driveItemsManager;
			_refreshTokenManager = refreshTokenManager;
			_incompatibleServersRemover = incompatibleServersRemover;
			_notificationService = notificationService;
			_logger = logger;
			_isItemFocused = new bool[_items.Length];
			_isItemChecked = new bool[_items.Length];
			_isItemDisabled = new bool[_items.Length];
			InitializeComponent();
			BackColor = Colors.Background;
			Opacity = 0;
		}

		/// <summary>
		/// Sizes the window to fit every row. At scale 1.0 the icon is 24, so the height is 3 + (24
		/// + 3) * 6 = 165 and the width is 3 + 24 + 3 + text width + 3, that is 33 plus the
		/// measured label width.
		/// </summary>
		private void ContextMenu_Load(object sender, EventArgs e)
		{
			_logger.LogTrace(nameof(ContextMenu_Load));
			int itemSize = GetIconSize();
			// Picks the label with the most characters and measures only that one, so the width
			// follows character count, not rendered width.
			string maxLengthItem = _items.OrderByDescending(item => item.Length).First();
			var textSize = TextRenderer.MeasureText(maxLengthItem, Font);
			int width = _margin + itemSize + _margin + textSize.Width + _margin;
			int height = _margin + ((itemSize + _margin) * _items.Length);
			Size = new Size(width, height);
			// Clips the window to a rounded rectangle, so the corners outside it are neither drawn
			// nor hit by the mouse.
			Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, Width, Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));

			// Places the menu 28 pixels clear of whichever screen edge holds the taskbar. For a
			// bottom taskbar on a 1080-pixel screen with a 1040-pixel working area, the taskbar is
			// 40 high and the top is 1040 - 165 - 28 = 847, centred horizontally on the cursor.
			// For a dock value outside these four cases the location is left unchanged.
			switch (TaskBarHelper.GetTaskBarDock())
			{
				case TaskBarDock.Left:
					// For a left or right taskbar the menu's bottom edge sits at the cursor's Y.
					int leftTaskBarWidth = Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.WorkingArea.Width;
					int leftY = Cursor.Position.Y - Height;
					Location = new Point(leftTaskBarWidth + 28, leftY);
					break;

				case TaskBarDock.Top:
					int topTaskBarHeight = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
					Location = new Point(Cursor.Position.X - Width / 2, topTaskBarHeight + 28);
					break;

				case TaskBarDock.Right:
					int rightY = Cursor.Position.Y - Height;
					Location = new Point(Screen.PrimaryScreen.WorkingArea.Width - Width - 28, rightY);
					break;

				case TaskBarDock.Bottom:
					int bottomTaskBarHeight = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
					int workingAreaHight = Screen.PrimaryScreen.Bounds.Height - bottomTaskBarHeight;
					Location = new Point(Cursor.Position.X - Width / 2, workingAreaHight - Height - 28);
					break;
			}
		}

		/// <summary>
		/// FadeIn is called with false because the form is already being shown; true would call
		/// Show again.
		/// </summary>
		private void ContextMenu_Shown(object sender, EventArgs e)
		{
			_logger.LogTrace(nameof(ContextMenu_Shown));
			FadeIn(false);
		}

		/// <summary>
		/// The first close is cancelled and turned into a fade: input is disabled, then a timer
		/// lowers opacity and moves the window 2 pixels down per tick, and at zero calls Close
		/// again, which passes because _isFadeOut is now set. Application.Exit is called on both
		/// passes through this handler, the cancelled one included.
		/// </summary>
		private void ContextMenu_FormClosing(object sender, FormClosingEventArgs e)
		{
			_logger.LogTrace(nameof(ContextMenu_FormClosing));
			if (!_isFadeOut)
			{
				_isFadeOut = true;
				Enabled = false;
				e.Cancel = true;
				// Local timer that stops and disposes itself in its final tick.
				Timer fadeOutTimer = new Timer
				{
					Interval = Animation._interval
				};
				fadeOutTimer.Tick += (ss, ee) =>
				{
					if (Opacity > 0)
					{
						Opacity -= Animation._opacityDelta;
						Location = new Point(Location.X, Location.Y + 2);
					}
					else
					{
						Opacity = 0;
						fadeOutTimer.Stop();
						fadeOutTimer.Dispose();
						Close();
					}
				};
				fadeOutTimer.Start();
			}
			Application.Exit();
		}

		/// <summary>
		/// Escape hides the menu with FadeOut; it is not closed, so it can be faded in again later.
		/// </summary>
		private void ContextMenu_KeyUp(object sender, KeyEventArgs e)
		{
			_logger.LogTrace(nameof(ContextMenu_KeyUp));
			switch (e.KeyCode)
			{
				case Keys.Escape:
					FadeOut(this, EventArgs.Empty);
					break;
			}
		}

		/// <summary>
		/// Paints in four passes: background, rounded border, the icon of every row, then labels
		/// and separator lines. All positions come from the same icon size and margin used by the
		/// mouse handlers.
		/// </summary>
		private void ContextMenu_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			Rectangle rectangle = ClientRectangle;

			using (SolidBrush brush = new SolidBrush(Colors.Background))
			{
				g.FillRectangle(brush, rectangle);
			}

			using (GraphicsPath path = new GraphicsPath())
			{
				// Each arc is one corner of diameter GetCornerRadius; the -1 keeps the right and
				// bottom arcs inside the client area so the 2-pixel pen is not clipped.
				path.AddArc(rectangle.X, rectangle.Y, Animation.GetCornerRadius(), Animation.GetCornerRadius(), 180f, 90f);
				path.AddArc(rectangle.X + rectangle.Width - 1 - Animation.GetCornerRadius(), rectangle.Y, Animation.GetCornerRadius(), Animation.GetCornerRadius(), 270f, 90f);
				path.AddArc(rectangle.X + rectangle.Width - 1 - Animation.GetCornerRadius(), rectangle.Y + rectangle.Height - 1 - Animation.GetCornerRadius(), Animation.GetCornerRadius(), Animation.GetCornerRadius(), 0f, 90f);
				path.AddArc(rectangle.X, rectangle.Y + rectangle.Height - 1 - Animation.GetCornerRadius(), Animation.GetCornerRadius(), Animation.GetCornerRadius(), 90f, 90f);
				path.CloseFigure();
				using (Pen pen = new Pen(Colors.Border, 2f))
				{
					g.DrawPath(pen, path);
				}
			}

			int itemSize = GetIconSize();
			Rectangle srcRect;
			Rectangle dstRect;
			Rectangle dstRect2;

			// By default each icon sits at the left margin. Row 2 without the spinner instead
			// draws the small arrow at the right edge, centred vertically: at scale 1.0 that is
			// (24 - 16) / 2 = 4 pixels down. While the spinner runs, row 2 keeps the full-size
			// icon at the left. Row 4 also gets a second rectangle for the trash icon at the
			// right.
			for (int i = 0; i < _items.Length; i++)
			{
				srcRect = new Rectangle(0, 0, itemSize, itemSize);
				dstRect = new Rectangle(rectangle.X + _margin, rectangle.Y + _margin, itemSize, itemSize);
				dstRect2 = new Rectangle();

				switch (i)
				{
					case 2:
						if (_timerSpinner == null)
						{
							int smallItemSize = GetSmallIconSize();
							srcRect = new Rectangle(0, 0, smallItemSize, smallItemSize);
							dstRect = new Rectangle(rectangle.X + rectangle.Width - 1 - srcRect.Width - _margin, rectangle.Y + _margin + ((itemSize - smallItemSize) / 2), smallItemSize, smallItemSize);
						}
						break;

					case 4:
						dstRect2 = new Rectangle(rectangle.X + rectangle.Width - itemSize - _margin - 1, rectangle.Y + _margin, itemSize, itemSize);
						break;
				}

				// Moves the icon down one row pitch per preceding row, so row i starts at margin +
				// i * (itemSize + margin); row 3 at scale 1.0 lands at 3 + 3 * 27 = 84.
				for (int j = 0; j < i; j++)
					dstRect.Y += itemSize + _margin;
				g.DrawImage(GetIcon(i), dstRect, srcRect, GraphicsUnit.Pixel);

				if (!dstRect2.IsEmpty)
				{
					for (int j = 0; j < i; j++)
						dstRect2.Y += itemSize + _margin;
					// The trash icon reuses srcRect, which for row 4 is still the full-size
					// square.
					g.DrawImage(GetAdditionalIcon(i), dstRect2, srcRect, GraphicsUnit.Pixel);
				}
			}

			// Refreshed on every paint so row 0 shows the logout label as soon as an authorization
			// starts, not only after it completes.
			_items[0] = _authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) || IsAuthorizationInProgress || IsAuthorizationWithRefreshTokenInProgress ? "Выйти из системы" : "Авторизоваться в системе";

			using (SolidBrush activeBrush = new SolidBrush(Colors.Border))
			using (SolidBrush inactiveBrush = new SolidBrush(ForeColor))
			{
				// Text column starts after the icon and stops one margin before the right edge;
				// its height is one icon, so labels are centred in the row.
				Rectangle textRectangle = new Rectangle(rectangle.X + _margin + itemSize + _margin, rectangle.Y + _margin, rectangle.Width - _margin - itemSize - _margin - _margin - 1, itemSize);

				for (int i = 0; i < _items.Length; i++)
				{
					if (i > 0)
						textRectangle.Y += itemSize + _margin;
					string item = _items[i];
					var textSize = TextRenderer.MeasureText(item, Font);
					// The brush named inactive (ForeColor) marks the highlighted row, meaning
					// focused or row 2 while Servers is open, and only when not disabled; every
					// other row is drawn in the border colour.
					g.DrawString(item, Font, (_isItemFocused[i] || (i == 2 && _serversForm != null)) && !_isItemDisabled[i] ? inactiveBrush : activeBrush, textRectangle.X, textRectangle.Y + ((textRectangle.Height - textSize.Height) / 2));

					// Rows 2 and 4 get a separator one pixel under the row, from the start of the
					// text column to the right edge.
					switch (i)
					{
						case 2:
						case 4:
							int lineX = textRectangle.X;
							int lineY = textRectangle.Y + textRectangle.Height + 1;
							int lineWidth = rectangle.Width - (textRectangle.X - rectangle.X);
							using (Pen pen = new Pen(Colors.Border))
							{
								g.DrawLine(pen, lineX, lineY, lineX + lineWidth, lineY);
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the same text rectangles Paint uses, so the hover area is the text column
		/// only, not the icon column. Each row's focus flag is updated and a redraw is requested
		/// only when some flag actually changed.
		/// </summary>
		private void ContextMenu_MouseMove(object sender, MouseEventArgs e)
		{
			int itemSize = GetIconSize();
			Rectangle rectangle = ClientRectangle;
			Rectangle textRectangle = new Rectangle(rectangle.X + _margin + itemSize + _margin, rectangle.Y + _margin, rectangle.Width - _margin - itemSize - _margin - _margin - 1, itemSize);
			bool redraw = false;
			for (int i = 0; i < _isItemFocused.Length; i++)
			{
				if (i > 0)
					textRectangle.Y += itemSize + _margin;
				bool isFocused = _isItemFocused[i];
				bool isFocusedUpdated = textRectangle.Contains(e.Location);
				redraw |= isFocused != isFocusedUpdated;
				_isItemFocused[i] = isFocusedUpdated;
				// Entering row 2 starts the 250 ms timer that opens Servers, unless the row is
				// disabled, a server check is running, Servers is already open, a delay is already
				// pending or a fade is in progress. Leaving row 2 before it fires cancels it.
				if (i == 2)
				{
					if (!isFocused && isFocusedUpdated)
					{
						if (!_isItemDisabled[i] && !_incompatibleServersRemover.IsCheckingIncompatibleServers && _serversForm == null && _submenu == null && _animator == null)
						{
							_submenu = new Timer
							{
								Interval = 250
							};
							_submenu.Tick += (s, o) =>
							{
								_submenu.Stop();
								_submenu.Dispose();
								_submenu = null;
								ShowServersForm();
							};
							_submenu.Start();
						}
					}
					else if (isFocused && !isFocusedUpdated)
					{
						if (_submenu != null)
						{
							_submenu.Stop();
							_submenu.Dispose();
							_submenu = null;
						}
					}
				}
				else if (i == 4)
				{
					// The trash hit area is the last itemSize pixels of the row 4 text rectangle.
					// Row 4 itself counts as focused only outside that area, and a redraw is also
					// needed when only the trash focus changed.
					Rectangle trashiconSrcRect = new Rectangle(textRectangle.X + textRectangle.Width - itemSize, textRectangle.Y, itemSize, itemSize);
					var isClearNotificationsFocusedBefore = _isClearNotificationsFocused;
					_isClearNotificationsFocused = trashiconSrcRect.Contains(e.Location);
					isFocusedUpdated = textRectangle.Contains(e.Location) && !_isClearNotificationsFocused;
					redraw |= isFocused != isFocusedUpdated || isClearNotificationsFocusedBefore != _isClearNotificationsFocused;
					_isItemFocused[i] = isFocusedUpdated;
				}
				else
				{
					// Entering any other row while Servers is open schedules Servers to fade out
					// after 250 ms, unless a delay is already pending. Leaving that row again does
					// not cancel this timer.
					if (!isFocused && isFocusedUpdated)
					{
						if (_serversForm != null)
						{
							if (_submenu == null)
							{
								_submenu = new Timer
								{
									Interval = 250
								};
								_submenu.Tick += (s, p) =>
								{
									_submenu.Stop();
									_submenu.Dispose();
									_submenu = null;
									_serversForm?.FadeOut(_serversForm, EventArgs.Empty);
								};
								_submenu.Start();
							}
						}
					}
				}
			}
			// While any animation timer runs, its own ticks repaint the menu, so the hover redraw
			// is skipped.
			if (redraw && _timerSpinner == null && _timerAutorun == null && _timerNotifications == null && _timerOfflineMode == null)
				Invalidate();
		}

		/// <summary>
		/// Clicks are handled on mouse up; the designer wires this handler, but it does nothing.
		/// </summary>
		private void ContextMenu_MouseDown(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// Acts on the row under the pointer at release, using the same row geometry as MouseMove;
		/// a release over the icon column or the gaps between rows does nothing.
		/// </summary>
		private void ContextMenu_MouseUp(object sender, MouseEventArgs e)
		{
			_logger.LogTrace(nameof(ContextMenu_MouseUp));
			int itemSize = GetIconSize();
			Rectangle rectangle = ClientRectangle;
			Rectangle textRectangle = new Rectangle(rectangle.X + _margin + itemSize + _margin, rectangle.Y + _margin, rectangle.Width - _margin - itemSize - _margin - _margin - 1, itemSize);
			for (int i = 0; i < _isItemFocused.Length; i++)
			{
				if (i > 0)
					textRectangle.Y += itemSize + _margin;
				if (textRectangle.Contains(e.Location))
				{
					switch (i)
					{
						case 0:
							// While authorized or authorizing, row 0 logs out. If the main form
							// was pinned before the logout the menu fades away; otherwise it
							// repaints and fires the notify-icon click. When not authorized it
							// only fires the notify-icon click. A disabled row 0 ignores the click
							// in both branches.
							if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) || IsAuthorizationInProgress || IsAuthorizationWithRefreshTokenInProgress)
							{
								if (!_isItemDisabled[0])
								{
									bool isPinnedBefore = _mainForm.IsPinned;
									_mainForm.PerformLogout(null, isPinnedBefore);
									if (isPinnedBefore)
									{
										FadeOut(this, EventArgs.Empty);
									}
									else
									{
										Invalidate();
										Program.NotifyIconPerformClick();
									}
								}
							}
							else
							{
								if (!_isItemDisabled[0])
									Program.NotifyIconPerformClick();
							}
							break;

						case 1:
							// Ignored while the row's animation is already running. A checked row
							// starts from the last frame and counts down; an unchecked one starts
							// at 0 and counts up. The last frames, 7, 9, 10 and 10 by scale band,
							// are the highest indexes GetOfflineModeFrame has for each band.
							if (!_isItemDisabled[1] && _timerOfflineMode == null)
							{
								if (_isItemChecked[1])
								{
									if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
										_offlineModeFrame = 7;
									else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
										_offlineModeFrame = 9;
									else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
										_offlineModeFrame = 10;
									else if (DisplayHelper.ScaleFactor > 1.50)
										_offlineModeFrame = 10;
								}
								else
								{
									_offlineModeFrame = 0;
								}
								_timerOfflineMode = new Timer
								{
									Interval = _interval
								};
								_timerOfflineMode.Tick += (s, i) =>
								{
									// Steps one frame per tick. Once the count passes either end,
									// the main form switches offline mode, the timer is disposed
									// before the repaint below, so Paint goes back to the static
									// toggle rather than asking for an out-of-range frame. The
									// checked state is then read back from the offline flags, not
									// flipped. At scale 1.0, going from unchecked, frames 0 to 7
									// are shown and the tick that reaches 8 does the switch.
									_offlineModeFrame = _isItemChecked[1] ? _offlineModeFrame - 1 : _offlineModeFrame + 1;
									if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
									{
										if ((_isItemChecked[1] && _offlineModeFrame < 0) || (!_isItemChecked[1] && _offlineModeFrame > 7))
										{
											_mainForm.SwitchOfflineMode();
											DisposeOfflineModeTimer();
											_isItemChecked[1] = _isOfflineMode || _isForcedOffline;
										}
									}
									else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
									{
										if ((_isItemChecked[1] && _offlineModeFrame < 0) || (!_isItemChecked[1] && _offlineModeFrame > 9))
										{
											_mainForm.SwitchOfflineMode();
											DisposeOfflineModeTimer();
											_isItemChecked[1] = _isOfflineMode || _isForcedOffline;
										}
									}
									else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
									{
										if ((_isItemChecked[1] && _offlineModeFrame < 0) || (!_isItemChecked[1] && _offlineModeFrame > 10))
										{
											_mainForm.SwitchOfflineMode();
											DisposeOfflineModeTimer();
											_isItemChecked[1] = _isOfflineMode || _isForcedOffline;
										}
									}
									else if (DisplayHelper.ScaleFactor > 1.50)
									{
										if ((_isItemChecked[1] && _offlineModeFrame < 0) || (!_isItemChecked[1] && _offlineModeFrame > 10))
										{
											_mainForm.SwitchOfflineMode();
											DisposeOfflineModeTimer();
											_isItemChecked[1] = _isOfflineMode || _isForcedOffline;
										}
									}
									// Repaints when no other animation timer is running, or when
									// this one has just been disposed.
									if ((_timerAutorun == null && _timerNotifications == null && _timerSpinner == null) || _timerOfflineMode == null)
										Invalidate();
								};
								_timerOfflineMode.Start();
							}
							break;

						case 2:
							// A click opens Servers at once, skipping the hover delay, under the
							// same conditions as hover plus Program.IsBusy.
							if (_serversForm == null && !_incompatibleServersRemover.IsCheckingIncompatibleServers && !Program.IsBusy && !_isItemDisabled[i])
								ShowServersForm();
							break;

						case 3:
							// Unlike row 1, autorun is switched on the main form before the
							// animation; when the animation ends, the checked flag is simply
							// flipped.
							if (_timerAutorun == null)
							{
								_mainForm.SwitchAutorun();
								if (_isItemChecked[3])
								{
									if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
										_autorunFrame = 7;
									else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
										_autorunFrame = 9;
									else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
										_autorunFrame = 10;
									else if (DisplayHelper.ScaleFactor > 1.50)
										_autorunFrame = 10;
								}
								else
								{
									_autorunFrame = 0;
								}
								_timerAutorun = new Timer
								{
									Interval = _interval
								};
								_timerAutorun.Tick += (s, n) =>
								{
									_autorunFrame = _isItemChecked[3] ? _autorunFrame - 1 : _autorunFrame + 1;
									if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
									{
										if ((_isItemChecked[3] && _autorunFrame < 0) || (!_isItemChecked[3] && _autorunFrame > 7))
										{
											DisposeAutorunTimer();
											_isItemChecked[3] = !_isItemChecked[3];
										}
									}
									else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
									{
										if ((_isItemChecked[3] && _autorunFrame < 0) || (!_isItemChecked[3] && _autorunFrame > 9))
										{
											DisposeAutorunTimer();
											_isItemChecked[3] = !_isItemChecked[3];
										}
									}
									else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
									{
										if ((_isItemChecked[3] && _autorunFrame < 0) || (!_isItemChecked[3] && _autorunFrame > 10))
										{
											DisposeAutorunTimer();
											_isItemChecked[3] = !_isItemChecked[3];
										}
									}
									else if (DisplayHelper.ScaleFactor > 1.50)
									{
										if ((_isItemChecked[3] && _autorunFrame < 0) || (!_isItemChecked[3] && _autorunFrame > 10))
										{
											DisposeAutorunTimer();
											_isItemChecked[3] = !_isItemChecked[3];
										}
									}
									if ((_timerOfflineMode == null && _timerSpinner == null && _timerNotifications == null) || _timerAutorun == null)
										Invalidate();
								};
								_timerAutorun.Start();
							}
							break;

						case 4:
							// Over the trash icon, the notifications of the current server are
							// cleared and the main form refreshes them; anywhere else on the row
							// it behaves like row 3 for the notifications setting.
							if (_isClearNotificationsFocused)
							{
								string serverUrl = DefaultSettings.ServerUrl;
								_notificationService.ClearByServer(serverUrl, false);
								_mainForm.UpdateNotifications(serverUrl);
							}
							else
							{
								if (_timerNotifications == null)
								{
									_mainForm.SwitchNotifications();
									if (_isItemChecked[4])
									{
										if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
											_notificationsFrame = 7;
										else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
											_notificationsFrame = 9;
										else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
											_notificationsFrame = 10;
										else if (DisplayHelper.ScaleFactor > 1.50)
											_notificationsFrame = 10;
									}
									else
									{
										_notificationsFrame = 0;
									}
									_timerNotifications = new Timer
									{
										Interval = _interval
									};
									_timerNotifications.Tick += (s, o) =>
									{
										_notificationsFrame = _isItemChecked[4] ? _notificationsFrame - 1 : _notificationsFrame + 1;
										if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
										{
											if ((_isItemChecked[4] && _notificationsFrame < 0) || (!_isItemChecked[4] && _notificationsFrame > 7))
											{
												DisposeNotificationsTimer();
												_isItemChecked[4] = !_isItemChecked[4];
											}
										}
										else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
										{
											if ((_isItemChecked[4] && _notificationsFrame < 0) || (!_isItemChecked[4] && _notificationsFrame > 9))
											{
												DisposeNotificationsTimer();
												_isItemChecked[4] = !_isItemChecked[4];
											}
										}
										else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
										{
											if ((_isItemChecked[4] && _notificationsFrame < 0) || (!_isItemChecked[4] && _notificationsFrame > 10))
											{
												DisposeNotificationsTimer();
												_isItemChecked[4] = !_isItemChecked[4];
											}
										}
										else if (DisplayHelper.ScaleFactor > 1.50)
										{
											if ((_isItemChecked[4] && _notificationsFrame < 0) || (!_isItemChecked[4] && _notificationsFrame > 10))
											{
												DisposeNotificationsTimer();
												_isItemChecked[4] = !_isItemChecked[4];
											}
										}
										if ((_timerAutorun == null && _timerOfflineMode == null && _timerSpinner == null) || _timerNotifications == null)
											Invalidate();
									};
									_timerNotifications.Start();
								}
							}
							break;

						case 5:
							// Cancels any pending automatic authorization, then Close runs the
							// FormClosing fade, which also calls Application.Exit.
							Program.CancellationTokenSourceAutoAuthorize?.Cancel();
							Close();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Drops every row and trash highlight when the pointer leaves the window, repainting only
		/// if something was highlighted and no animation timer is repainting already.
		/// </summary>
		private void ContextMenu_MouseLeave(object sender, EventArgs e)
		{
			_logger.LogTrace(nameof(ContextMenu_MouseLeave));
			int itemSize = GetIconSize();
			Rectangle rectangle = ClientRectangle;
			Rectangle textRectangle = new Rectangle(rectangle.X + _margin + itemSize + _margin, rectangle.Y + _margin, rectangle.Width - _margin - itemSize - _margin - _margin - 1, itemSize);
			bool needsInvalidate = false;
			for (int i = 0; i < _isItemFocused.Length; i++)
			{
				if (i > 0)
					textRectangle.Y += itemSize + _margin;
				bool isFocused = _isItemFocused[i];
				bool isFocusedUpdated = false;
				needsInvalidate |= isFocused != isFocusedUpdated;
				_isItemFocused[i] = isFocusedUpdated;
			}
			needsInvalidate |= _isClearNotificationsFocused;
			_isClearNotificationsFocused = false;
			if (needsInvalidate && _timerSpinner == null && _timerAutorun == null && _timerNotifications == null && _timerOfflineMode == null)
				Invalidate();
		}

		/// <summary>
		/// Load, Paint and every mouse handler take the row height and icon column width from here,
		/// so changing a band moves layout and hit testing together.
		/// </summary>
		public int GetIconSize()
		{
			// The bands overlap at their edges and are tested in order, so the first match wins.
			// For example, 1.05 gives 24, 1.25 gives 30, 1.5 gives 36 and 1.75 or more gives 42.
			// A factor of 0 or less throws, and every layout and paint path that asks for the size
			// fails with it.
			if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
				return 24;
			else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
				return 30;
			else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
				return 36;
			else if (DisplayHelper.ScaleFactor > 1.50)
				return 42;
			else
				throw new Exception("Unknown screen scale");
		}

		/// <summary>
		/// Arrow size for row 2, smaller than the row icon by 8, 10, 12 and 14 pixels per band;
		/// Paint centres it with half that difference.
		/// </summary>
		private int GetSmallIconSize()
		{
			if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
				return 16;
			else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
				return 20;
			else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
				return 24;
			else if (DisplayHelper.ScaleFactor > 1.50)
				return 28;
			else
				throw new Exception("Unknown screen scale");
		}

		/// <summary>
		/// Chooses the bitmap for a row from its state and the scale band, and throws when the row
		/// index is unknown or when no branch in the row's case returns. Row 0 depends on
		/// authorization, row 2 on the spinner, rows 1, 3 and 4 on their animation timers, and row
		/// 5 on focus only.
		/// </summary>
		private Image GetIcon(int item)
		{
			switch (item)
			{
				case 0:
					if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) || IsAuthorizationInProgress || IsAuthorizationWithRefreshTokenInProgress)
					{
						if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.logoutFocused24 : Resources.logout24;
						else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.logoutFocused30 : Resources.logout30;
						else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.logoutFocused36 : Resources.logout36;
						else if (DisplayHelper.ScaleFactor > 1.50)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.logoutFocused42 : Resources.logout42;
					}
					else
					{
						if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.loginFocused24 : Resources.login24;
						else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.loginFocused30 : Resources.login30;
						else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.loginFocused36 : Resources.login36;
						else if (DisplayHelper.ScaleFactor > 1.50)
							return _isItemFocused[item] && !_isItemDisabled[item] ? Resources.loginFocused42 : Resources.login42;
					}
					break;

				case 1:
					if (_timerOfflineMode == null)
						return GetToggleIcon(item);
					else
						return GetOfflineModeFrame(_offlineModeFrame);

				case 2:
					if (_timerSpinner == null)
					{
						if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
							return (_isItemFocused[item] || _serversForm != null) && !_isItemDisabled[item] ? Resources.forwardFocused16 : Resources.forward16;
						else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
							return (_isItemFocused[item] || _serversForm != null) && !_isItemDisabled[item] ? Resources.forwardFocused20 : Resources.forward20;
						else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
							return (_isItemFocused[item] || _serversForm != null) && !_isItemDisabled[item] ? Resources.forwardFocused24 : Resources.forward24;
						else if (DisplayHelper.ScaleFactor > 1.50)
							return (_isItemFocused[item] || _serversForm != null) && !_isItemDisabled[item] ? Resources.forwardFocused28 : Resources.forward28;
					}
					else
					{
						// The spinner has 24 images on the two lowest bands and 36 above them,
						// matching the wrap points in the spinner tick; frames 24 to 35 return
						// nothing for the lower bands and end at the throw below.
						switch (_spinnerFrame)
						{
							case 0: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_01;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_01;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_01;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_01;
								break;
							case 1: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_02;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_02;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_02;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_02;
								break;
							case 2: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_03;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_03;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_03;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_03;
								break;
							case 3: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_04;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_04;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_04;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_04;
								break;
							case 4: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_05;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_05;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_05;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_05;
								break;
							case 5: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_06;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_06;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_06;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_06;
								break;
							case 6: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_07;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_07;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_07;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_07;
								break;
							case 7: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_08;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_08;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_08;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_08;
								break;
							case 8: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_09;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_09;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_09;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_09;
								break;
							case 9: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_10;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_10;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_10;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_10;
								break;
							case 10: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_11;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_11;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_11;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_11;
								break;
							case 11: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_12;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_12;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_12;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_12;
								break;
							case 12: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_13;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_13;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_13;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_13;
								break;
							case 13: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_14;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_14;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_14;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_14;
								break;
							case 14: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_15;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_15;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_15;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_15;
								break;
							case 15: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_16;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_16;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_16;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_16;
								break;
							case 16: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_17;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_17;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_17;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_17;
								break;
							case 17: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_18;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_18;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_18;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_18;
								break;
							case 18: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_19;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_19;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_19;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_19;
								break;
							case 19: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_20;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_20;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_20;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_20;
								break;
							case 20: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_21;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_21;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_21;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_21;
								break;
							case 21: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_22;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_22;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_22;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_22;
								break;
							case 22: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_23;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_23;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_23;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_23;
								break;
							case 23: if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) return Resources.spinner24_24;
								else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) return Resources.spinner30_24;
								else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_24;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_24;
								break;
							case 24: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_25;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_25;
								break;
							case 25: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_26;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_26;
								break;
							case 26: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_27;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_27;
								break;
							case 27: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_28;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_28;
								break;
							case 28: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_29;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_29;
								break;
							case 29: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_30;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_30;
								break;
							case 30: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_31;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_31;
								break;
							case 31: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_32;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_32;
								break;
							case 32: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_33;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_33;
								break;
							case 33: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_34;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_34;
								break;
							case 34: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_35;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_35;
								break;
							case 35: if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) return Resources.spinner36_36;
								else if (DisplayHelper.ScaleFactor > 1.50) return Resources.spinner42_36;
								break;
						}
					}
					break;

				case 3:
					if (_timerAutorun == null)
						return GetToggleIcon(item);
					else
						return GetOfflineModeFrame(_autorunFrame);

				case 4:
					if (_timerNotifications == null)
						return GetToggleIcon(item);
					else
						return GetOfflineModeFrame(_notificationsFrame);

				case 5:
					if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
						return _isItemFocused[item] ? Resources.crossFocused24 : Resources.cross24;
					else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
						return _isItemFocused[item] ? Resources.crossFocused30 : Resources.cross30;
					else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
						return _isItemFocused[item] ? Resources.crossFocused36 : Resources.cross36;
					else if (DisplayHelper.ScaleFactor > 1.50)
						return _isItemFocused[item] ? Resources.crossFocused42 : Resources.cross42;
					break;
			}
			throw new Exception("Unknown item index");
		}

		/// <summary>
		/// The forced variant is shown when the row is both disabled and checked, which is what
		/// IsForcedOffline produces on row 1. Returns null when the scale factor fits no band.
		/// </summary>
		private Image GetToggleIcon(int item)
		{
			if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
			{
				if (_isItemDisabled[item] && _isItemChecked[item])
					return Resources.toggleOnForced24;
				else if (_isItemChecked[item])
					return Resources.toggleOn24;
				else
					return Resources.toggleOff24;
			}
			else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
			{
				if (_isItemDisabled[item] && _isItemChecked[item])
					return Resources.toggleOnForced30;
				else if (_isItemChecked[item])
					return Resources.toggleOn30;
				else
					return Resources.toggleOff30;
			}
			else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
			{
				if (_isItemDisabled[item] && _isItemChecked[item])
					return Resources.toggleOnForced36;
				else if (_isItemChecked[item])
					return Resources.toggleOn36;
				else
					return Resources.toggleOff36;
			}
			else if (DisplayHelper.ScaleFactor > 1.50)
			{
				if (_isItemDisabled[item] && _isItemChecked[item])
					return Resources.toggleOnForced42;
				else if (_isItemChecked[item])
					return Resources.toggleOn42;
				else
					return Resources.toggleOff42;
			}
			return null;
		}

		/// <summary>
		/// Only row 4 has a second icon: the trash image, in its focused variant while the pointer
		/// is over it. Every other index gives null.
		/// </summary>
		private Image GetAdditionalIcon(int item)
		{
			switch (item)
			{
				case 4:
					if (_isClearNotificationsFocused)
					{
						if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
							return Resources.trashFocused24;
						else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
							return Resources.trashFocused30;
						else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
							return Resources.trashFocused36;
						else if (DisplayHelper.ScaleFactor > 1.50)
							return Resources.trashFocused42;
					}
					else
					{
						if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
							return Resources.trash24;
						else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
							return Resources.trash30;
						else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
							return Resources.trash36;
						else if (DisplayHelper.ScaleFactor > 1.50)
							return Resources.trash42;
					}
					break;
			}
			return null;
		}

		/// <summary>
		/// Deactivate is detached first, so focus moving to the Servers window does not fade this
		/// menu out. On close, Servers is disposed and forgotten, and the menu takes focus back and
		/// repaints unless a fade is running. Deactivate is not reattached here.
		/// </summary>
		private void ShowServersForm()
		{
			_logger.LogDebug(nameof(ShowServersForm));
			DisableDeactivate();
			_serversForm = Program.ServiceProvider.GetService<Servers>();
			_serversForm.MyParent = this;
			_serversForm.FormClosed += (s, e) =>
			{
				_serversForm.Dispose();
				_serversForm = null;
				if (_animator == null)
				{
					Focus();
					if (_timerSpinner == null && _timerAutorun == null && _timerNotifications == null && _timerOfflineMode == null)
						Invalidate();
				}
			};
			_serversForm.Show();
		}

		public void DisableDeactivate()
		{
			_logger.LogDebug(nameof(DisableDeactivate));
			// Removing a delegate that is not subscribed has no effect, so this can be called
			// repeatedly.
			Deactivate -= new EventHandler(FadeOut);
		}

		public void EnableDeactivate()
		{
			_logger.LogDebug(nameof(EnableDeactivate));
			// Removing before adding keeps exactly one FadeOut subscription however often this
			// runs.
			Deactivate -= new EventHandler(FadeOut);
			Deactivate += new EventHandler(FadeOut);
		}

		/// <summary>
		/// Returns at once while a fade runs. Before animating it refreshes row labels, disabled
		/// flags and checked flags from the current state and settings, so a menu reopened later
		/// shows fresh values. The window starts 28 pixels toward the taskbar and slides 2 pixels
		/// outward per tick while opacity rises by Animation._opacityDelta; the final tick snaps it
		/// to the saved resting position.
		/// </summary>
		public void FadeIn(bool invokeShow = true)
		{
			_logger.LogDebug($"{nameof(FadeIn)}: invokeShow={invokeShow}");
			if (_animator != null) return;
			if (invokeShow)
				Show();

			_items[0] = _authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) || IsAuthorizationInProgress || IsAuthorizationWithRefreshTokenInProgress ? "Выйти из системы" : "Авторизоваться в системе";
			// Row 0 is disabled while an authorization, a token refresh, a drive sync or other
			// busy work is running. Row 1 is enabled only when not forced offline, with at least
			// one drive item, no sync running, the user authorized and nothing busy.
			_isItemDisabled[0] = !IsAuthorizationInProgress && !IsAuthorizationWithRefreshTokenInProgress && !IsDriveSynchronizationInProgress && !Program.IsBusy ? false : true;
			_isItemDisabled[1] = !IsForcedOffline && _driveItemsManager.DriveItems.Length > 0 && !IsDriveSynchronizationInProgress && _authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) && !Program.IsBusy ? false : true;
			UpdateItem2DisabledState();
			// Rows 3 and 4 are disabled only while busy; row 4 counts as checked when silent mode
			// is off.
			_isItemDisabled[3] = _isItemDisabled[4] = Program.IsBusy;
			_isItemChecked[3] = DefaultSettings.Autorun;
			_isItemChecked[4] = !DefaultSettings.SilentMode;
			switch (TaskBarHelper.GetTaskBarDock())
			{
				case TaskBarDock.Left:
					_defaultLocationX = Location.X;
					Location = new Point(_defaultLocationX - 28, Location.Y);
					break;
				case TaskBarDock.Top:
					_defaultLocationY = Location.Y;
					Location = new Point(Location.X, Location.Y - 28);
					break;
				case TaskBarDock.Right:
					_defaultLocationX = Location.X;
					Location = new Point(_defaultLocationX + 28, Location.Y);
					break;
				case TaskBarDock.Bottom:
					_defaultLocationY = Location.Y;
					Location = new Point(Location.X, Location.Y + 28);
					break;
			}
			_animator = new Timer
			{
				Interval = Animation._interval
			};
			_animator.Tick += (ss, ee) =>
			{
				if (Opacity < 1)
				{
					Opacity += Animation._opacityDelta;
					switch (TaskBarHelper.GetTaskBarDock())
					{
						case TaskBarDock.Left:
							Location = new Point(Location.X + 2, Location.Y);
							break;
						case TaskBarDock.Top:
							Location = new Point(Location.X, Location.Y + 2);
							break;
						case TaskBarDock.Right:
							Location = new Point(Location.X - 2, Location.Y);
							break;
						case TaskBarDock.Bottom:
							Location = new Point(Location.X, Location.Y - 2);
							break;
					}
				}
				else
				{
					Opacity = 1;
					switch (TaskBarHelper.GetTaskBarDock())
					{
						case TaskBarDock.Left:
							Location = new Point(_defaultLocationX, Location.Y);
							break;
						case TaskBarDock.Top:
							Location = new Point(Location.X, _defaultLocationY);
							break;
						case TaskBarDock.Right:
							Location = new Point(_defaultLocationX, Location.Y);
							break;
						case TaskBarDock.Bottom:
							Location = new Point(Location.X, _defaultLocationY);
							break;
					}
					// Deactivate is reattached only once fully visible, so focus changes during
					// the fade cannot start a fade out. _animator is cleared only after that, so
					// another fade cannot begin before this one finishes.
					_animator.Stop();
					_animator.Dispose();
					if (invokeShow)
					{
						BringToFront();
						Focus();
					}
					EnableDeactivate();
					WindowHelper.SetFocus(Handle, WindowHelper.ShowWindowCommands.Normal);
					_animator = null;
					// If the incompatible-server check is still running when the menu appears, row
					// 2 shows a spinner until CheckingDone fires; the remove-then-add keeps a
					// single handler when the menu is shown again.
					if (_incompatibleServersRemover.IsCheckingIncompatibleServers)
					{
						_incompatibleServersRemover.CheckingDone -= new Action(DisposeSpinnerTimer);
						_incompatibleServersRemover.CheckingDone += new Action(DisposeSpinnerTimer);
						_timerSpinner = new Timer();
						_timerSpinner.Interval = _interval;
						_timerSpinner.Tick += (s, e) =>
						{
							_spinnerFrame++;
							// A factor of exactly 1.25 falls in the first branch, so it wraps at
							// 24 frames, the same band GetIcon picks for it.
							if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1 || DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
							{
								if (_spinnerFrame > 23)
									_spinnerFrame = 0;
							}
							else if (DisplayHelper.ScaleFactor > 1.25)
							{
								if (_spinnerFrame > 35)
									_spinnerFrame = 0;
							}
							Invalidate();
						};
						_timerSpinner.Start();
					}
				}
			};
			_animator.Start();
		}

		/// <summary>
		/// Has the EventHandler signature so it can serve as the Deactivate handler. Returns at
		/// once while any fade runs, including a fade in. It drops the mouse hook and every
		/// animation timer, then slides the window 2 pixels back toward the taskbar per tick while
		/// fading, and finally hides it without closing, so the same instance can be faded in
		/// again.
		/// </summary>
		public void FadeOut(object sender, EventArgs e)
		{
			_logger.LogTrace(nameof(FadeOut));
			if (_animator != null) return;
			DisableDeactivate();
			UnbindMouseHook();
			// Stopping the row 1 timer here means its SwitchOfflineMode call, made only at the end
			// of that animation, does not happen; rows 3 and 4 have already switched on click.
			DisposeOfflineModeTimer();
			DisposeSpinnerTimer();
			DisposeAutorunTimer();
			DisposeNotificationsTimer();
			_animator = new Timer
			{
				Interval = Animation._interval
			};
			_animator.Tick += (ss, ee) =>
			{
				if (Opacity > 0)
				{
					Opacity -= Animation._opacityDelta;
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
					Opacity = 0;
					_animator.Stop();
					_animator.Dispose();
					Hide();
					_animator = null;
				}
			};
			_animator.Start();
		}

		/// <summary>
		/// Installs the global hook only once, and the remove-then-add keeps a single
		/// MouseDownEvent subscription across repeated calls.
		/// </summary>
		public void BindMouseHook()
		{
			if (_mouseHook == null)
			{
				_mouseHook = new MouseHook();
				_mouseHook.SetHook();
			}
			_mouseHook.MouseDownEvent -= new MouseHook.MouseDownHandler(MouseDownEvent);
			_mouseHook.MouseDownEvent += new MouseHook.MouseDownHandler(MouseDownEvent);
		}

		/// <summary>
		/// Drops the hook object entirely, so the next BindMouseHook installs a new one.
		/// </summary>
		public void UnbindMouseHook()
		{
			if (_mouseHook == null) return;
			_mouseHook.MouseDownEvent -= new MouseHook.MouseDownHandler(MouseDownEvent);
			_mouseHook.UnHook();
			_mouseHook = null;
		}

		/// <summary>
		/// Compares the click, which is taken here as screen coordinates, with the menu's screen
		/// rectangle and, while Servers is open, with that window's too; a click outside every one
		/// of them fades the menu out.
		/// </summary>
		private void MouseDownEvent(object sender, MouseEventArgs e)
		{
			Rectangle rectangle = RectangleToScreen(DisplayRectangle);
			if (_serversForm == null)
			{
				if (!rectangle.Contains(e.X, e.Y))
					FadeOut(this, EventArgs.Empty);
			}
			else
			{
				var serversRectangle = _serversForm.RectangleToScreen(_serversForm.DisplayRectangle);
				if (!rectangle.Contains(e.X, e.Y) && !serversRectangle.Contains(e.X, e.Y))
					FadeOut(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Also reached as the CheckingDone handler, so it first unsubscribes itself. Row 2 is
		/// re-evaluated because the check that disabled it is over, and the repaint is routed
		/// through InvokeIfRequired.
		/// </summary>
		private void DisposeSpinnerTimer()
		{
			_incompatibleServersRemover.CheckingDone -= new Action(DisposeSpinnerTimer);
			if (_timerSpinner != null)
			{
				_timerSpinner.Stop();
				_timerSpinner.Dispose();
				_timerSpinner = null;
				UpdateItem2DisabledState();
			}
			this.InvokeIfRequired(() =>
			{
				Invalidate();
			});
		}

		/// <summary>
		/// Does nothing when the row 1 animation is not running; FadeOut calls it unconditionally.
		/// </summary>
		private void DisposeOfflineModeTimer()
		{
			if (_timerOfflineMode != null)
			{
				_timerOfflineMode.Stop();
				_timerOfflineMode.Dispose();
				_timerOfflineMode = null;
			}
		}

		private void DisposeAutorunTimer()
		{
			if (_timerAutorun != null)
			{
				_timerAutorun.Stop();
				_timerAutorun.Dispose();
				_timerAutorun = null;
			}
		}

		private void DisposeNotificationsTimer()
		{
			if (_timerNotifications != null)
			{
				_timerNotifications.Stop();
				_timerNotifications.Dispose();
				_timerNotifications = null;
			}
		}

		/// <summary>
		/// Row 2 stays disabled while any authorization, sync, incompatible-server check or busy
		/// work runs, and whenever no refresh token is stored.
		/// </summary>
		private void UpdateItem2DisabledState()
		{
			_isItemDisabled[2] = IsAuthorizationInProgress || IsAuthorizationWithRefreshTokenInProgress || IsDriveSynchronizationInProgress || _incompatibleServersRemover.IsCheckingIncompatibleServers || Program.IsBusy || _refreshTokenManager.GetRefreshTokens().Count == 0;
		}

		/// <summary>
		/// This int property hides the inherited Control.Margin, which is a Padding, wherever the
		/// menu is used through its own type.
		/// </summary>
		public int Margin
		{
			get => _margin;
		}

		public MouseHook MouseHook
		{
			get => _mouseHook;
		}

		/// <summary>
		/// Changes only on a real change; the checked flag of row 1 shows offline mode or forced
		/// offline, whichever is set.
		/// </summary>
		public bool IsOfflineMode
		{
			get
			{
				return _isOfflineMode;
			}
			set
			{
				if (_isOfflineMode != value)
				{
					_isOfflineMode = value;
					_isItemChecked[1] = _isOfflineMode || _isForcedOffline;
					if (_timerSpinner == null && _timerAutorun == null && _timerNotifications == null && _timerOfflineMode == null)
						Invalidate();
				}
			}
		}

		/// <summary>
		/// The forced flag is stored before IsOfflineMode is set, so the checked value computed
		/// there already sees it. When forcing turns on, row 1 becomes disabled and checked and
		/// shows the forced toggle; when it turns off, offline mode is switched off as well.
		/// </summary>
		public bool IsForcedOffline
		{
			get
			{
				return _isForcedOffline;
			}
			set
			{
				if (_isForcedOffline != value)
				{
					_isForcedOffline = value;
					_isItemDisabled[1] = _isForcedOffline;
					IsOfflineMode = _isForcedOffline;
				}
			}
		}

		/// <summary>
		/// Each of the three progress setters recomputes row 0's disabled flag from all three
		/// progress flags, without Program.IsBusy; FadeIn adds that term each time the menu is
		/// shown.
		/// </summary>
		public bool IsAuthorizationInProgress
		{
			get
			{
				return _isAuthorizationInProgress;
			}
			set
			{
				if (_isAuthorizationInProgress != value)
				{
					_isAuthorizationInProgress = value;
					_isItemDisabled[0] = _isAuthorizationInProgress || _isAuthorizationWithRefreshTokenInProgress || _isDriveSynchronizationInProgress;
					if (_timerSpinner == null && _timerAutorun == null && _timerNotifications == null && _timerOfflineMode == null)
						Invalidate();
				}
			}
		}

		public bool IsAuthorizationWithRefreshTokenInProgress
		{
			get
			{
				return _isAuthorizationWithRefreshTokenInProgress;
			}
			set
			{
				if (_isAuthorizationWithRefreshTokenInProgress != value)
				{
					_isAuthorizationWithRefreshTokenInProgress = value;
					_isItemDisabled[0] = _isAuthorizationInProgress || _isAuthorizationWithRefreshTokenInProgress || _isDriveSynchronizationInProgress;
					if (_timerSpinner == null && _timerAutorun == null && _timerNotifications == null && _timerOfflineMode == null)
						Invalidate();
				}
			}
		}

		public bool IsDriveSynchronizationInProgress
		{
			get
			{
				return _isDriveSynchronizationInProgress;
			}
			set
			{
				if (_isDriveSynchronizationInProgress != value)
				{
					_isDriveSynchronizationInProgress = value;
					_isItemDisabled[0] = _isAuthorizationInProgress || _isAuthorizationWithRefreshTokenInProgress || _isDriveSynchronizationInProgress;
					// Sync state also decides row 1, using the same conditions as FadeIn apart
					// from Program.IsBusy.
					_isItemDisabled[1] = !IsForcedOffline && _driveItemsManager.DriveItems.Length > 0 && !_isDriveSynchronizationInProgress && _authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) ? false : true;
					if (_timerSpinner == null && _timerAutorun == null && _timerNotifications == null && _timerOfflineMode == null)
						Invalidate();
				}
			}
		}

		/// <summary>
		/// Shared by rows 1, 3 and 4 for their toggle animations. There are 8, 10, 11 and 11 frames
		/// per scale band, so the valid frame ranges end at 7, 9, 10 and 10, the start values
		/// MouseUp uses for a checked row; any other frame gives null.
		/// </summary>
		internal static Image GetOfflineModeFrame(int frame)
		{
			if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
			{
				switch (frame)
				{
					case 0: return Resources.toggleOffOn24_01;
					case 1: return Resources.toggleOffOn24_02;
					case 2: return Resources.toggleOffOn24_03;
					case 3: return Resources.toggleOffOn24_04;
					case 4: return Resources.toggleOffOn24_05;
					case 5: return Resources.toggleOffOn24_06;
					case 6: return Resources.toggleOffOn24_07;
					case 7: return Resources.toggleOffOn24_08;
				}
			}
			else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
			{
				switch (frame)
				{
					case 0: return Resources.toggleOffOn30_01;
					case 1: return Resources.toggleOffOn30_02;
					case 2: return Resources.toggleOffOn30_03;
					case 3: return Resources.toggleOffOn30_04;
					case 4: return Resources.toggleOffOn30_05;
					case 5: return Resources.toggleOffOn30_06;
					case 6: return Resources.toggleOffOn30_07;
					case 7: return Resources.toggleOffOn30_08;
					case 8: return Resources.toggleOffOn30_09;
					case 9: return Resources.toggleOffOn30_10;
				}
			}
			else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
			{
				switch (frame)
				{
					case 0: return Resources.toggleOffOn36_01;
					case 1: return Resources.toggleOffOn36_02;
					case 2: return Resources.toggleOffOn36_03;
					case 3: return Resources.toggleOffOn36_04;
					case 4: return Resources.toggleOffOn36_05;
					case 5: return Resources.toggleOffOn36_06;
					case 6: return Resources.toggleOffOn36_07;
					case 7: return Resources.toggleOffOn36_08;
					case 8: return Resources.toggleOffOn36_09;
					case 9: return Resources.toggleOffOn36_10;
					case 10: return Resources.toggleOffOn36_11;
				}
			}
			else if (DisplayHelper.ScaleFactor > 1.50)
			{
				switch (frame)
				{
					case 0: return Resources.toggleOffOn42_01;
					case 1: return Resources.toggleOffOn42_02;
					case 2: return Resources.toggleOffOn42_03;
					case 3: return Resources.toggleOffOn42_04;
					case 4: return Resources.toggleOffOn42_05;
					case 5: return Resources.toggleOffOn42_06;
					case 6: return Resources.toggleOffOn42_07;
					case 7: return Resources.toggleOffOn42_08;
					case 8: return Resources.toggleOffOn42_09;
					case 9: return Resources.toggleOffOn42_10;
					case 10: return Resources.toggleOffOn42_11;
				}
			}
			return null;
		}
	}
}
