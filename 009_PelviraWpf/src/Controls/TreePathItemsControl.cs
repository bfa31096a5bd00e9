using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Tree items control whose path lines (TreePathPictureControl) take their brushes from the two
    /// inherited properties below.
    /// </summary>
    public class TreePathItemsControl : ItemsControl
    {
        public static readonly DependencyProperty LineMainBrushProperty = DependencyProperty.RegisterAttached(
            "LineMainBrush", typeof(Brush), typeof(TreePathItemsControl),
            new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty LineSecondaryBrushProperty = DependencyProperty.RegisterAttached(
            "LineSecondaryBrush", typeof(Brush), typeof(TreePathItemsControl),
            new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        public static Brush GetLineMainBrush(DependencyObject d) => (Brush)d.GetValue(LineMainBrushProperty);
        public static void SetLineMainBrush(DependencyObject d, Brush value) => d.SetValue(LineMainBrushProperty, value);
        public static Brush GetLineSecondaryBrush(DependencyObject d) => (Brush)d.GetValue(LineSecondaryBrushProperty);
        public static void SetLineSecondaryBrush(DependencyObject d, Brush value) => d.SetValue(LineSecondaryBrushProperty, value);
    }

    /// <summary>A tree node whose item draws path lines to its parent and siblings.</summary>
    public interface IPathLinesTreeNode
    {
    }

    /// <summary>Rendering helpers.</summary>
    public static class Render
    {
        /// <summary>A length in logical units rounded to whole device pixels of the screen, at least one.</summary>
        public static double SnapToDevicePixels(double logicalUnits)
        {
            double scale;
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                scale = g.DpiX / 96.0;
            return Math.Max(1.0, Math.Round(logicalUnits * scale)) / scale;
        }
    }
}
