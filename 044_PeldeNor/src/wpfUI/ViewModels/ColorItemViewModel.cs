using System.Drawing;

using Renlelia.Gate;

using Pelvira.Wpf.ViewModels;

namespace PeldeNor.wpfUI.ViewModels
{
    /// <summary>
    /// Immutable list item: the colour and its display text are fixed at construction, so no change
    /// notification is raised.
    /// </summary>
    public class ColorItemViewModel : ViewModelBase
    {
        public ColorItemViewModel(Color color)
        {
            m_Color = color;
            m_strDisplayName = IMGate.Gate.FormatColorValue(m_Color);
        }

        public Color Color { get { return m_Color; } }

        public string DisplayName { get { return m_strDisplayName; } }

        private Color m_Color = Color.White;
        private string m_strDisplayName = string.Empty;
    }
}
