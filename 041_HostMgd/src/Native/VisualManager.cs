using Teigha.Runtime;

namespace HostMgd.Native
{
	/// <summary>
	/// Relays theme-change notifications to managed subscribers through one shared native reactor.
	/// </summary>
	[HostMgdSpecific()]
	public class VisualManager
	{
		static ThemeChangedEventHandler m_pPropChangedEvent;
		unsafe static CChangePropReactor* m_propReacrot;

		unsafe static VisualManager()
		{
			m_propReacrot = null;
		}

		/// <summary>
		/// Event raised when the current theme is changed.
		/// </summary>
		public unsafe static event ThemeChangedEventHandler ThemeChangedEvent {
			// The reactor is created lazily on the first subscription, and only once, because
			// m_propReacrot is checked for null.
			add {
				m_pPropChangedEvent += value;
				if (m_propReacrot == null)
				{
					// Create unmanaged reactor
					//
					CChangePropReactor* p = (CChangePropReactor*)NativeMethods.@new(32ul);
					CChangePropReactor* reactor;
					bool created = false;
					// If construction throws, created stays false and the finally block frees the
					// 32-byte block, so the allocation is not leaked.
					try
					{
						if (p != null)
						{
							reactor = NativeMethods.ConstructChangePropReactor(p, null);
						}
						else
						{
							// When allocation returns null, the reactor stays null, and the next
							// subscription tries again.
							reactor = null;
						}
						created = true;
					}
					finally
					{
						if (!created)
							NativeMethods.delete(p, 32ul);
					}
					m_propReacrot = reactor;
				}
			}
			// Removing the last handler leaves the native reactor in place.
			remove {
				m_pPropChangedEvent -= value;
			}
		}

		public static void raise_ThemeChangedEvent()
		{
			// The null check skips raising when there are no subscribers; the delegate is read
			// twice, so this is not thread-safe.
			if (m_pPropChangedEvent != null)
				m_pPropChangedEvent();
		}

		/// <summary>
		/// Determines if the current application is using the custom HostMgd visual style.
		/// </summary>
		/// <value>True if the current application is using the custom HostMgd visual style.</value>
		public static bool isCustomVisualStyle {
			// Always false here.
			get {
				{
					return false;
				}
			}
		}

		/// <summary>The console host has the light theme of the system colours.</summary>
		public static bool isThemeDark => false;

		public static System.Drawing.Color ThemeBkColor => System.Drawing.SystemColors.Control;

		public static System.Drawing.Color ThemeTextColor(bool disabled) => disabled ? System.Drawing.SystemColors.GrayText : System.Drawing.SystemColors.ControlText;

		/// <summary>Borders take the highlight colour, backgrounds its light shade.</summary>
		public static System.Drawing.Color getColor(ThemeElem elem, ThemeElemState state) =>
			elem == ThemeElem.esLCD_FldButtonSelectedBorder ? System.Drawing.SystemColors.Highlight : System.Drawing.SystemColors.GradientInactiveCaption;
	}
}
