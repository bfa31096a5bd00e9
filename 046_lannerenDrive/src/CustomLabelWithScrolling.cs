/*
 * Animates a label's text changes by scrolling the old text up and out while the new text rises
 * from below, with one fading out and the other fading in. While the label is visible, a
 * background task takes texts from a queue in order. The first text, or any text following an
 * empty one, is placed centred at once. Every later text gets a WinForms timer, created on the UI
 * thread, whose ticks move both rectangles, change both alphas and repaint. The task waits until
 * the previous timer has cleared itself, so only one transition runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Windows.Forms;

#nullable enable

namespace lanneren.Drive
{
	public class CustomLabelWithScrolling : Label
	{
		/// <summary>
		/// Non-null only while the consumer task runs; OnTextChanged checks it to choose between
		/// queueing the text and applying it directly.
		/// </summary>
		private CancellationTokenSource? _cts;
		private BufferBlock<string>? _textBuffer;
		private System.Windows.Forms.Timer? _timer;


		private volatile string? _oldText;
		private volatile string? _newText;
		private Rectangle _oldTextRect;
		private Rectangle _newTextRect;
		private volatile int _oldTextAlpha;
		private volatile int _newTextAlpha;
		private volatile byte _deltaAlpha;
		/// <summary>
		/// Upward pixel step for each tick; its count is the length of the transition.
		/// </summary>
		private List<int>? _deltaY;

		public CustomLabelWithScrolling() { DoubleBuffered = true; }

		protected override void OnVisibleChanged(EventArgs e)
		{
			if (Visible)
			{
				if (_cts is null)
				{
					_cts = new CancellationTokenSource();
					_textBuffer = new BufferBlock<string>();

					_ = Task.Run(async () =>
							{
								while (!_cts.IsCancellationRequested)
								{
									string newText = await _textBuffer.ReceiveAsync(_cts.Token);

									if (_cts is null || _cts.IsCancellationRequested) break;

									_oldText = _newText;
									_newText = newText;

									if (string.IsNullOrEmpty(_oldText))
									{
										Rectangle client = new(default, Size);
										Size newSize = TextRenderer.MeasureText(_newText, Font);

										_newTextRect = new(client.X, client.Y + (client.Height - newSize.Height) / 2, client.Width, FontHeight);
										_oldTextAlpha = 0;
										_newTextAlpha = 255;
									}
									else
									{
										while (!(_timer is null) && !(_cts is null || _cts.IsCancellationRequested)) await Task.Delay(5);
										if (_cts is null || _cts.IsCancellationRequested) break;

										this.InvokeIfRequired(() =>
										{
											_timer = new() { Interval = 5 };
											_timer.Tick += (s, a) =>
											{
												Rectangle client = new(default, Size);

												// A null Tag marks the first tick: the step table is
												// built once and Tag then holds the remaining tick
												// count.
												if (_timer.Tag is null)
												{
													Rectangle newTextRect = new(client.X, client.Y + (client.Height - FontHeight) / 2, client.Width, FontHeight);
													int delta = newTextRect.Y + newTextRect.Height;

													if (_deltaY is null) _deltaY = new List<int>();
													else _deltaY.Clear();

													// Steps grow while more than half the distance
													// remains, then shrink, giving ease-in and ease-out.
													// Example: height 30 and FontHeight 16 give Y 7 and
													// delta 23; steps 1,2,3,4,5,4,3,2 total 24, so the
													// old text ends fully above the top.
													int value = 1, sum = delta;
													while (sum > 0)
													{
														_deltaY.Add(value);

														sum -= value;
														if (sum > delta / 2) value += 1;
														else value = Math.Max(value - 1, 1);
													}

													delta = _deltaY.Count;
													// Spreads the 255 alpha range over the ticks; eight
													// ticks give 31.875, rounded to 32, and the clamps
													// below cap the overshoot.
													_deltaAlpha = Convert.ToByte(255f / delta);

													_timer.Tag = delta;
													_oldTextAlpha = 255;
													_newTextAlpha = 0;
													_oldTextRect = newTextRect;
													_newTextRect = new Rectangle(client.X, client.Y + client.Height, client.Width, FontHeight);
												}


												// Counts down, so steps are used from the end of the
												// list; index 0 is the last tick.
												int index = (int)_timer.Tag - 1;
												_timer.Tag = index;

												int y = _deltaY![index];
												_oldTextRect = new(_oldTextRect.X, _oldTextRect.Y - y, _oldTextRect.Width, _oldTextRect.Height);
												_newTextRect = new(_newTextRect.X, _newTextRect.Y - y, _newTextRect.Width, _newTextRect.Height);

												_oldTextAlpha -= _deltaAlpha;
												if (_oldTextAlpha < 0) _oldTextAlpha = 0;

												_newTextAlpha += _deltaAlpha;
												if (_newTextAlpha > 255) _newTextAlpha = 255;

												this.InvokeIfRequired(() => Invalidate());
												if (index == 0) { _timer.Stop(); _timer.Dispose(); _timer = null; }
											};

											_timer.Start();
										});
									}
								}
							},
							_cts.Token)
							.ConfigureAwait(false);
				}
			}

			base.OnVisibleChanged(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// While the task runs, texts are queued so each transition finishes before the next
			// starts.
			if (!(_cts is null)) { _ = _textBuffer!.SendAsync(Text, _cts.Token).ConfigureAwait(false); }
			else
			{
				_oldText = _newText;
				_newText = Text;

				if (string.IsNullOrEmpty(_oldText))
				{
					Rectangle client = new(default, Size);
					Size newSize = TextRenderer.MeasureText(_newText, Font);

					_newTextRect = new(client.X, client.Y + (client.Height - newSize.Height) / 2, client.Width, FontHeight);
					_oldTextAlpha = 0;
					_newTextAlpha = 255;
				}
			}

			base.OnTextChanged(e);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			if (DesignMode) { base.OnPaint(e); return; }

			Form? form = FindForm();
			// Custom drawing is skipped until the owning form is shown.
			if (!form!.Visible) { base.OnPaint(e); return; }

			Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			Rectangle clipRect = e.ClipRectangle;

			using (SolidBrush solidBrush = new(BackColor))
				graphics.FillRectangle(solidBrush,
					new Rectangle(clipRect.X, clipRect.Y, clipRect.Width - 1, clipRect.Height - 1));
			// NoClip lets text draw partly outside its rectangle while it scrolls past the edges.
			using (StringFormat format = new(StringFormatFlags.NoClip) { Trimming = StringTrimming.EllipsisWord })
			{
				if (!string.IsNullOrEmpty(_oldText))
				{
					using (SolidBrush solidBrush = new(Color.FromArgb(_oldTextAlpha, ForeColor.R, ForeColor.G, ForeColor.B)))
						graphics.DrawString(_oldText, Font, solidBrush, _oldTextRect, format);
				}

				using (SolidBrush solidBrush = new(Color.FromArgb(_newTextAlpha, ForeColor.R, ForeColor.G, ForeColor.B)))
					graphics.DrawString(_newText, Font, solidBrush, _newTextRect, format);
			}
		}


		public void ClearBuffer()
		{
			// Drops only texts still waiting; a transition already running goes on.
			if (!(_textBuffer is null))
				_textBuffer.TryReceiveAll(out _);
		}

		public void Stop()
		{
			// Clearing _cts stops the task at its next check and routes OnTextChanged to direct
			// assignment; becoming visible again starts a new task.
			CancellationTokenSource? cts = _cts;
			if (cts is null) return;

			cts.Cancel();
			cts.Dispose();
			_cts = null;
		}
	}
}
