using System;

namespace SysVarMngr
{
    /// <summary>Raised before a variable is written: the value it has and the one it gets.</summary>
    public class VariableChangingEventArgs : EventArgs
    {
        public VariableChangingEventArgs(object oldValue, object newValue, bool isReset)
        {
            OldValue = oldValue;
            NewValue = newValue;
            IsReset = isReset;
        }

        public object OldValue { get; }
        public object NewValue { get; }
        public bool IsReset { get; }
    }

    /// <summary>Raised after a variable is written.</summary>
    public class VariableChangedEventArgs : EventArgs
    {
        public VariableChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; }
    }
}
