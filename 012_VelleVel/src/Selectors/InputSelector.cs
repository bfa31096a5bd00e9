/*
 * Drives a looping input prompt and turns each raw result code into a Select, Enter or Cancel
 * event. Subclasses implement Start and Stop, run their own prompt loop, and pass every result
 * through ResultHandle, which records the code in SmGlobals.RESULT_CODE before dispatching. On
 * mouse move, a replaceable selection filter decides whether the object under the cursor is
 * accepted.
 */
using VelleVel.Resources;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System;

namespace VelleVel.Selectors
{
    internal abstract class InputSelector<T> : IInputSelector
    {
        /// <summary>
        /// A Keyword result carrying this id makes ResultHandle stop the loop and raise Cancel.
        /// </summary>
        protected const int EndCommandId = 100001;
        protected readonly string Commands = $"2;1;-1;{EndCommandId}/{Strings.command_finish}/nFinish/";

        private Func<InputEventArgs, bool> m_selectionFilter;

        protected InputSelector()
        {
            // With a null filter, an accept-all filter is installed, so MouseMoveHandle can call
            // m_selectionFilter without a null check.
            UseSelectionFilter(null);
            AllowGeometry = EntityGeomType.kAllEntities;
        }

        public string HintConsole { get; set; }

        public EntityGeomType AllowGeometry { get; set; }

        public event EventHandler<T> Select;

        public event EventHandler Enter;

        public event EventHandler Cancel;

        public void UseSelectionFilter(Func<InputEventArgs, bool> filter)
        {
            if (filter == null)
            {
                m_selectionFilter = _ => { return true; };
            }
            else
            {
                m_selectionFilter = filter;
            }
        }

        public abstract void Start();

        public abstract void Stop();

        protected virtual void ResultHandle(InputResult.ResultCode resultCode, T result, int commandId)
        {
            // The code is stored before the switch, so the global value is updated even when the
            // default branch throws for an unhandled code.
            SmGlobals.RESULT_CODE = resultCode;
            switch (resultCode)
            {
                case InputResult.ResultCode.SelectionCode:
                    OnSelect(result);
                    break;

                case InputResult.ResultCode.Cancel:
                    OnCancel();
                    break;

                case InputResult.ResultCode.Enter:
                    OnEnter();
                    break;

                case InputResult.ResultCode.Keyword:
                    // Other keyword ids are ignored. The finish keyword stops the subclass loop
                    // first and then raises Cancel, so subscribers see finishing as a cancel.
                    if (commandId == EndCommandId)
                    {
                        Stop();
                        OnCancel();
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        protected virtual void MouseMoveHandle(object sender, InputEventArgs args)
        {
            // Hovering over no object leaves Accept as it came in; the filter only sees real
            // objects.
            if (args.ObjectId.IsNull)
                return;

            args.Accept = m_selectionFilter(args);
        }

        protected virtual void OnEnter()
        {
            if (Enter != null)
                Enter(this, EventArgs.Empty);
        }

        protected virtual void OnCancel()
        {
            if (Cancel != null)
                Cancel(this, EventArgs.Empty);
        }

        protected virtual void OnSelect(T data)
        {
            if (Select != null)
                Select(this, data);
        }
    }
}
