using System.Windows;

namespace PeldeNor.wpfUI.AttachedProperties
{
    /// <summary>
    /// Attached properties of a slider's hover tip: the text shown and the slider value under the mouse.
    /// </summary>
    public static class SliderAssist
    {
        public static readonly DependencyProperty MouseOverPosTextProperty = DependencyProperty.RegisterAttached(
            "MouseOverPosText", typeof(string), typeof(SliderAssist), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty MouseOverPosProperty = DependencyProperty.RegisterAttached(
            "MouseOverPos", typeof(double), typeof(SliderAssist), new PropertyMetadata(0.0));

        public static string GetMouseOverPosText(DependencyObject obj) => (string)obj.GetValue(MouseOverPosTextProperty);
        public static void SetMouseOverPosText(DependencyObject obj, string value) => obj.SetValue(MouseOverPosTextProperty, value);

        public static double GetMouseOverPos(DependencyObject obj) => (double)obj.GetValue(MouseOverPosProperty);
        public static void SetMouseOverPos(DependencyObject obj, double value) => obj.SetValue(MouseOverPosProperty, value);
    }
}
