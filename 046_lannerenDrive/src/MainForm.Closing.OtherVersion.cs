/*
 * Handles closing of the main window. Every close first cancels any pending deletion of local
 * copies. With no drive items, the first close is cancelled so the form can fade out and slide
 * down on a 5 ms timer. The timer's last tick calls Close again, and because _isFadeOut is now
 * set, that pass saves settings, releases resources and exits. With drive items present, closing
 * is cancelled, most widgets are disabled and a spinner runs on pbCross until all items are
 * unmounted, then the same cleanup runs and the application exits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive
{
	public partial class MainForm : Form
	{
		private void FadeOut()
		{
			// Disabling the form blocks user input while the fade runs.
			Enabled = false;
			var fadeOutTimer = new Timer { Interval = 5 };
			fadeOutTimer.Tick += (ss, ee) =>
			{
				if (Opacity > 0)
				{
					// Each tick lowers opacity by 0.08 and moves the form down 2 pixels, so from
					// full opacity about 13 ticks bring it to zero before the else branch closes
					// it.
					Opacity -= 0.08;
					Location = new Point(Location.X, Location.Y + 2);
				}
				else
				{
					Opacity = 0;
					fadeOutTimer.Stop();

					fadeOutTimer.Dispose();

					// Close raises FormClosing again once the form is invisible.
					Close();
				}
			};
			fadeOutTimer.Start();
		}

		/// <summary>
		/// Performs the same cleanup as the close handler's exit paths, then exits the application.
		/// </summary>
		private void MainForm_FormClosed()
		{
			if (_toolTip is not null)
			{
				_toolTip.Dispose();
				_toolTip = null;
			}
			pbAvatar.Stop();
			pbAvatar1.Stop();
			lStatus.Stop();
			if(_ctsDeletingLocalCopies is not null)
			{
				_ctsDeletingLocalCopies.Dispose();
				_ctsDeletingLocalCopies = null;
			}

			// Exit
			Application.Exit();
		}

		private async void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			_logger.LogTrace("MainForm_FormClosing");

			// Cancel delete-task
			_ctsDeletingLocalCopies?.Cancel();

			// Only an empty drive item list allows closing without unmounting first.
			if (_driveItemsManager.DriveItems.Length == 0)
			{
				if (!_isFadeOut)
				{
					// The flag is set before cancelling, so the Close from the final timer tick
					// skips the fade and reaches the save-and-exit steps below.
					_isFadeOut = true;
					e.Cancel = true;
					this.InvokeIfRequired(() =>
					{
					Enabled = false;
					var fadeOutTimer = new Timer { Interval = 5 };
					fadeOutTimer.Tick += (ss, ee) =>
					{
						if (Opacity > 0)
						{
							Opacity -= 0.08;
							Location = new Point(Location.X, Location.Y+2);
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

					});
					return;
				}

				if(_toolTip is not null)
				{
					_toolTip.Dispose();
					_toolTip = null;
				}
				DefaultSettings.Save();
				_service.SaveUserFriendlyInfo();
				// Unsubscribing stops the FormClosing raised by Application.Exit from running this
				// handler a second time.
				FormClosing -= MainForm_FormClosing;
				pbAvatar.Stop();
				pbAvatar1.Stop();
				lStatus.Stop();
				if(_ctsDeletingLocalCopies is not null)
				{
					_ctsDeletingLocalCopies.Dispose();
					_ctsDeletingLocalCopies = null;
				}

				Application.Exit();
				return;
			}
			else
			{
				// This close is always cancelled; the exit happens only after unmounting finishes.
				e.Cancel = true;
				SetEnableForAllWidgetForm(this);
				pbCross.MouseEnter -= pbCross_MouseEnter;
				pbCross.MouseLeave -= pbCross_MouseLeave;
				pbCross.RunSpinner(21);
					// Because of ConfigureAwait(false), the continuation may run off the UI
					// thread, so the cleanup below is marshalled through InvokeIfRequired.
					await _driveItemsManager.UnmountAll(null).ConfigureAwait(false);
				this.InvokeIfRequired(() =>
				{
					if (_toolTip is not null)
					{
						_toolTip.Dispose();
						_toolTip = null;
					}
					pbAvatar.Stop();
					pbAvatar1.Stop();
					lStatus.Stop();
					if(_ctsDeletingLocalCopies is not null)
					{
						_ctsDeletingLocalCopies.Dispose();
						_ctsDeletingLocalCopies = null;
					}

					Application.Exit();
				});
			}
		}

		/// <summary>
		/// Recursively disables every control except the form itself and any control whose Name
		/// matches pbCross or tlpMain.
		/// </summary>
		private void SetEnableForAllWidgetForm(Control control)
		{
			if (control is not Form 
				&& control.Name != pbCross.Name 
				&& control.Name != tlpMain.Name
				)
				control.Enabled = false;
			foreach (Control c in control.Controls)
			{
				SetEnableForAllWidgetForm(c);
			}
		}
	}
}
