/*
 * Keeps one ButtonState, built when the type is initialized, so every caller shares the same
 * button flags.
 */
using DalmeDex.IFC.ButtonState;

namespace DalmeDex.IFC.ButtonState
{
    public static class ButtonStateProvider
    {
        private static ButtonState m_buttonState = new ButtonState();

        public static ButtonState ButtonState
        {
            get { return m_buttonState; }
        }
    }
}
