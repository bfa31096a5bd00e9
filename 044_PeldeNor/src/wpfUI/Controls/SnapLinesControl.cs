using System.Windows;

namespace PeldeNor.wpfUI.Controls
{
    /// <summary>
    /// The layer of snap lines drawn over the property tracks; hit testing skips it (AnimationItemsControl.HitTestFilter).
    /// </summary>
    public class SnapLinesControl : FrameworkElement
    {
    }
}
