/*
 * Base contract for disposable dialogs: a window handle plus one event entry point.
 */
using Pelvira;
using System;

namespace Pelvira.DataServices
{
    public interface IMgdBaseDialog : IDisposable
    {
        System.IntPtr GetHandle();
        /// <summary>
        /// The event arrives as a plain int whose values the nested EventType lists, 1 to 13;
        /// param1 and param2 are untyped objects, and the bool result reports handling.
        /// </summary>
        bool OnEvent(int Event, object param1, object param2);

        public enum EventType
        {
            OnActivateDoc = 1,
            OnDeactivateDoc = 2,
            OnUpdateDoc = 3,
            OnTabActivate = 4,
            OnHelpCall = 5,
            OnCommand = 6,
            OnApply = 7,
            OnCancel = 8,
            OnAddedToOwner = 9,
            OnAddedObjects = 10,
            OnOptionClick = 11,
            OnChangeObjectsProperty = 12,
            OnBeforeClosed = 13
        }
    }
}
