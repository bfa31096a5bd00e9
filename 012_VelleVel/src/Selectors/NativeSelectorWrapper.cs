/*
 * Base for selectors that wrap a native prompt. It holds the entity geometry mask, the prompt text
 * and a mouse-move filter that subclasses call through UseFilter.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System;
using System.Linq.Expressions;

namespace VelleVel.Selectors
{
    internal abstract class NativeSelectorWrapper<TData> : Selector<TData>
    {
        private readonly EntityGeomType m_geometryType;
        private string m_hintConsole;
        private Action<InputEventArgs> m_mouseMovementFilter;

        protected NativeSelectorWrapper(EntityGeomType geometryType)
        {
            m_geometryType = geometryType;

            // Starts with a no-op, so UseFilter can call the delegate before any filter is set.
            m_mouseMovementFilter += delegate { };
        }

        public string HintConsole
        {
            get
            {
                return m_hintConsole;
            }
            set
            {
                // Null is stored as an empty string, so the prompt text is never null.
                m_hintConsole = value == null ? string.Empty : value;
            }
        }

        public EntityGeomType GeometryType
        {
            get
            {
                return m_geometryType;
            }
        }

        public void SetMouseMovementFilter(Action<InputEventArgs> inputAction)
        {
            if (inputAction == null)
                throw new ArgumentNullException(Util.GetNameOf<Action<InputEventArgs>>(() => inputAction));

            // Replaces the previous filter rather than adding to it.
            m_mouseMovementFilter = inputAction;
        }

        protected void UseFilter(InputEventArgs input)
        {
            // Exceptions from the filter are logged and swallowed, so a failing filter does not
            // end the prompt loop; Accept keeps whatever value it had.
            try
            {
                m_mouseMovementFilter(input);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }
    }
}
