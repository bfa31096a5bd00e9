/*
 * Declares one delegate type per argument class of the EventArgs namespace, each taking the sender
 * and that argument, for the events that carry those classes.
 */
namespace SystemVariable
{
    /// <summary>
    /// The delegates of the events that carry the argument classes of SVArgs.cs.
    /// </summary>
    namespace EventHandlers
    {
        /// <summary>
        /// Inside namespace SystemVariable, EventArgs resolves to SystemVariable.EventArgs rather
        /// than System.EventArgs.
        /// </summary>
        public delegate void ValueChanged(object sender, EventArgs.ValueChanged e);
        public delegate void StatusChanged(object sender, EventArgs.StatusChanged e);
        public delegate void EditingApproved(object sender, EventArgs.EditingApproved e);
        public delegate void EditingCanceled(object sender, EventArgs.EditingCanceled e);
        public delegate void ViewModeChanged(object sender, EventArgs.ViewModeChanged e);
        /// <summary>
        /// This is the only delegate whose name differs from its argument class,
        /// EventArgs.SystemVariable.
        /// </summary>
        public delegate void SystemVariableSelected(object sender, EventArgs.SystemVariable e);
        public delegate void SearchChanged(object sender, EventArgs.SearchChanged e);
    }
}
