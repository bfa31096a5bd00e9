/*
 * Holds one ButtonState, created when this class is initialized, behind a getter with no setter.
 */
namespace DalmeDex.CheckIM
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
