using System;
using System.Collections.Generic;

namespace Pelvira
{
    /// <summary>Mouse message that the application's mouse hook (slot 7) hands to its handlers.</summary>
    public class MouseHookInfo
    {
        public MouseHookInfo(int message, long lParam) { Message = message; LParam = new IntPtr(lParam); }
        public int Message { get; }
        public IntPtr LParam { get; }
        /// <summary>Set by a handler to keep the message from the handlers before it and from later hooks.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>Mouse message that the low-level mouse hook (slot 14) hands to its handlers.</summary>
    public class LowLevelMouseHookInfo : MouseHookInfo
    {
        public LowLevelMouseHookInfo(int message, long lParam) : base(message, lParam) { }
    }

    public delegate void MouseHookHandler(MouseHookInfo info);
    public delegate void LowLevelMouseHookHandler(LowLevelMouseHookInfo info);

    /// <summary>
    /// Handlers of the application's Windows hooks, by hook slot: the native hook procedures
    /// (Module1.MouseHookProc, LowLevelMouseHookProc) run the handlers of their slot.
    /// </summary>
    public static class WindowsHookService
    {
        const int WH_MOUSE = 7, WH_MOUSE_LL = 14;
        static readonly Dictionary<int, Delegate> s_handlers = new Dictionary<int, Delegate>();

        public static event MouseHookHandler MouseHook
        {
            add { Combine(WH_MOUSE, value); }
            remove { Remove(WH_MOUSE, value); }
        }

        public static event LowLevelMouseHookHandler LowLevelMouseHook
        {
            add { Combine(WH_MOUSE_LL, value); }
            remove { Remove(WH_MOUSE_LL, value); }
        }

        /// <summary>The handlers of hook slot id, or null when it has none.</summary>
        public static T GetHookProc<T>(int id) where T : class
        {
            lock (s_handlers)
                return s_handlers.TryGetValue(id, out Delegate d) ? d as T : null;
        }

        static void Combine(int id, Delegate handler)
        {
            lock (s_handlers)
                s_handlers[id] = Delegate.Combine(s_handlers.TryGetValue(id, out Delegate d) ? d : null, handler);
        }

        static void Remove(int id, Delegate handler)
        {
            lock (s_handlers)
            {
                Delegate rest = Delegate.Remove(s_handlers.TryGetValue(id, out Delegate d) ? d : null, handler);
                if (rest == null)
                {
                    s_handlers.Remove(id);
                    Module1.UnhookMouseHook(id);
                }
                else
                    s_handlers[id] = rest;
            }
        }
    }
}
