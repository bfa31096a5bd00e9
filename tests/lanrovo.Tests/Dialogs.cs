using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace lanrovo.Tests
{
    /// <summary>Plays a user at the dialogs of a command: each step acts on the dialog open when the UI
    /// is next idle; message boxes are answered with the given result and their texts kept.</summary>
    internal static class Dialogs
    {
        public static readonly List<string> Messages = new List<string>();
        public static DialogResult MessageAnswer = DialogResult.OK;

        private static readonly EventHandler Persistence = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler),
            typeof(HostMgd.ApplicationServices.Application).GetMethod("OnFormClosed_Persistence", BindingFlags.Static | BindingFlags.NonPublic));

        public static void Play(Action run, params (string form, Action<Form> act)[] steps)
        {
            var queue = new Queue<(string form, Action<Form> act)>(steps);
            Messages.Clear();
            EventHandler idle = (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top == null) return;
                if (top.GetType().Name.Contains("MessageBox"))
                {
                    var text = top.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(top);
                    Messages.Add(top.Text + ": " + text);
                    top.DialogResult = MessageAnswer;
                    return;
                }
                // 041's size-and-place persistence names WPF's Window, which Mono lacks: its Load half
                // fails (kept as a message below), its Closed half is taken off before a dialog closes.
                top.Closed -= Persistence;
                // A closed dialog's loop may idle once more over its parent: a step waits for its own form.
                if (queue.Count == 0) top.Close();
                else if (top.GetType().Name == queue.Peek().form) queue.Dequeue().act(top);
            };
            Application.ThreadException -= Failed;
            Application.ThreadException += Failed;
            Application.Idle += idle;
            try { run(); }
            finally { Application.Idle -= idle; }
            if (queue.Count > 0) throw new InvalidOperationException(queue.Count + " dialog steps not played");
        }

        public static T Get<T>(this Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static void Failed(object sender, System.Threading.ThreadExceptionEventArgs e) => Messages.Add("! " + e.Exception.Message);

        /// <summary>Types text into a box key by key (each KeyPress sees the text before its key), then leaves it.</summary>
        public static void Type(this Form form, string box, string text)
        {
            var tb = form.Get<TextBox>(box);
            foreach (char c in text)
            {
                var e = new KeyPressEventArgs(c);
                Raise(tb, "OnKeyPress", e);
                if (e.KeyChar != '\0') tb.Text += e.KeyChar;
            }
            Raise(tb, "OnLostFocus", EventArgs.Empty);
        }

        public static void Raise(Control c, string on, EventArgs e) =>
            typeof(Control).GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        public static void Press(this Form form, string button) => form.Get<Button>(button).PerformClick();
    }
}
