/*
 * Event data carrying a single typed Value, set at construction and settable later.
 */
using System;

namespace Renlelia
{
    public class EventArgs<T> : EventArgs
    {
        public T Value { get; set; }

        public EventArgs(T value)
        {
            Value = value;
        }
    }
}
