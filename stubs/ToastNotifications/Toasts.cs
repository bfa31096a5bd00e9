// Stands in for Windows toast notifications (Microsoft.Toolkit.Uwp.Notifications, Windows.UI.Notifications,
// Windows.Foundation): not served for net48 and no Windows shell here. A toast is built and kept in History
// (so the callers' handlers attach and History.Remove/Clear work); nothing is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Notifications;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}
namespace Windows.Foundation.Collections { }

namespace Windows.UI.Notifications
{
    public enum ToastDismissalReason { UserCanceled, ApplicationHidden, TimedOut }
    public class ToastDismissedEventArgs { public ToastDismissalReason Reason { get; set; } }
    public class ToastActivatedEventArgs { public string Arguments { get; set; } }

    public class ToastNotification
    {
        public string Text { get; set; }
        public string Tag { get; set; }
        public bool SuppressPopup { get; set; }
        public event Windows.Foundation.TypedEventHandler<ToastNotification, object> Activated;
        public event Windows.Foundation.TypedEventHandler<ToastNotification, ToastDismissedEventArgs> Dismissed;
        /// <summary>Plays the user's click on the toast or one of its buttons.</summary>
        public void Activate(string arguments) => Activated?.Invoke(this, new ToastActivatedEventArgs { Arguments = arguments });
        public void Dismiss(ToastDismissalReason reason) => Dismissed?.Invoke(this, new ToastDismissedEventArgs { Reason = reason });
    }
}

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public enum AdaptiveTextStyle { Default, Caption, Body, Base, Subtitle, Title, Subheader, SubheaderNumeral, Header }

    public class ToastButton
    {
        public string Content { get; private set; }
        public string Arguments { get; private set; }
        public ToastButton SetContent(string content) { Content = content; return this; }
        /// <summary>
        /// Only the last key is kept, and no value is stored. The toolkit adds each key (and any
        /// value) to the button's arguments.
        /// </summary>
        public ToastButton AddArgument(string key) { Arguments = key; return this; }
        /// <summary>
        /// This has no effect here, whereas the toolkit marks the button to activate the app in the
        /// background.
        /// </summary>
        public ToastButton SetBackgroundActivation() => this;
    }

    public class ToastContentBuilder
    {
        private readonly List<string> _texts = new List<string>();
        private readonly List<ToastButton> _buttons = new List<ToastButton>();
        /// <summary>
        /// hintStyle is ignored here, whereas the toolkit applies it to the text.
        /// </summary>
        public ToastContentBuilder AddText(string text, AdaptiveTextStyle? hintStyle = null) { _texts.Add(text); return this; }
        public ToastContentBuilder AddButton(ToastButton button) { _buttons.Add(button); return this; }
        public void Show(Action<ToastNotification> customize)
        {
            var toast = new ToastNotification { Text = string.Join("\n", _texts) };
            customize?.Invoke(toast);
            ToastNotificationManagerCompat.History.Add(toast);
        }
    }

    public static class ToastNotificationManagerCompat
    {
        public static readonly ToastNotificationHistoryCompat History = new ToastNotificationHistoryCompat();
    }

    public class ToastNotificationHistoryCompat
    {
        private readonly List<ToastNotification> _toasts = new List<ToastNotification>();
        public IReadOnlyList<ToastNotification> Toasts { get { lock (_toasts) return _toasts.ToList(); } }
        internal void Add(ToastNotification toast) { lock (_toasts) _toasts.Add(toast); }
        public bool Remove(string tag) { lock (_toasts) return _toasts.RemoveAll(t => t.Tag == tag) > 0; }
        public void Clear() { lock (_toasts) _toasts.Clear(); }
    }
}
