/*
 * A last-in-first-out stack of windows over Stack<Window>. Peek and Pop throw
 * InvalidOperationException when it is empty, so check Count first.
 */
using System.Collections.Generic;
using System.Windows;

namespace VelveNix.Helpers
{
    public class WindowStack
    {
        private readonly Stack<Window> _stack;

        public WindowStack()
        {
            _stack = new Stack<Window>();
        }

        public int Count
        {
            get { return _stack.Count; }
        }

        public void Push(Window window)
        {
            _stack.Push(window);
        }

        public Window Peek()
        {
            return _stack.Peek();
        }

        public Window Pop()
        {
            return _stack.Pop();
        }
    }
}
