/*
 * Replaces a NotifyIcon's icon, disposing the previous one so it is not leaked.
 */
using System.Windows.Forms;
using System.Drawing;

namespace lanneren.Drive
{
	public static class NotifyIconExtension
	{
		public static void SetNotifyIcon(this NotifyIcon notifyIcon, Icon icon)
		{
			if (notifyIcon.Icon is not null) notifyIcon.Icon.Dispose();
			notifyIcon.Icon = icon;
		}
	}
}
