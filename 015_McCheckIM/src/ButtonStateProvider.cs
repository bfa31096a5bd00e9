/*
 * Exposes one shared ButtonState, created with the class, to all callers.
 */
namespace  McCheckIM
{
    public static class ButtonStateProvider
    {
        public static ButtonState ButtonState { get { return m_buttonState; } }

        private static ButtonState m_buttonState = new ButtonState();
    }
}
