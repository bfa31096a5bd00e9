/*
 * Draws a single vertical line across the control at the player's position, placed by where
 * PlayerSliderValue_Seconds lies between the min and max seconds. All five dependency properties
 * are registered with AffectsRender, so changing any of them makes WPF call OnRender again.
 * Get_LinePen builds the pen lazily and caches it. Changes to LineBrush or LineThickness run
 * OnClearLinePen, which drops the cached pen so the next render builds one from the new values.
 */
using System.Windows;
using System.Windows.Media;

namespace PeldeNor.wpfUI.Controls
{
    public class PlayerPositionLineControl : FrameworkElement
    {
        #region Public Dependency Properties

        public static readonly DependencyProperty PlayerSliderMinValue_SecondsProperty =
            DependencyProperty.Register(
                "PlayerSliderMinValue_Seconds",
                typeof(double),
                typeof(PlayerPositionLineControl),
                new FrameworkPropertyMetadata(0.0
                    , FrameworkPropertyMetadataOptions.AffectsRender
                ));
        public double
        PlayerSliderMinValue_Seconds
        {
            get { return (double)GetValue(PlayerSliderMinValue_SecondsProperty); }
            set { SetValue(PlayerSliderMinValue_SecondsProperty, value); }
        }

        public static readonly DependencyProperty PlayerSliderMaxValue_SecondsProperty =
            DependencyProperty.Register(
                "PlayerSliderMaxValue_Seconds",
                typeof(double),
                typeof(PlayerPositionLineControl),
                new FrameworkPropertyMetadata(0.0
                    , FrameworkPropertyMetadataOptions.AffectsRender
                ));
        public double
        PlayerSliderMaxValue_Seconds
        {
            get { return (double)GetValue(PlayerSliderMaxValue_SecondsProperty); }
            set { SetValue(PlayerSliderMaxValue_SecondsProperty, value); }
        }

        public static readonly DependencyProperty PlayerSliderValue_SecondsProperty =
            DependencyProperty.Register(
                "PlayerSliderValue_Seconds",
                typeof(double),
                typeof(PlayerPositionLineControl),
                new FrameworkPropertyMetadata(0.0
                    , FrameworkPropertyMetadataOptions.AffectsRender
                ));
        public double
        PlayerSliderValue_Seconds
        {
            get { return (double)GetValue(PlayerSliderValue_SecondsProperty); }
            set { SetValue(PlayerSliderValue_SecondsProperty, value); }
        }

        /// <summary>
        /// Defaults to the system dark control brush, and OnClearLinePen runs on each change so the
        /// cached pen never keeps an old brush.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty =
            DependencyProperty.Register(
                "LineBrush",
                typeof(Brush),
                typeof(PlayerPositionLineControl),
                new FrameworkPropertyMetadata(
                    SystemColors.ControlDarkBrush
                    , FrameworkPropertyMetadataOptions.AffectsRender
                    , OnClearLinePen
                ));
        public Brush
        LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public static readonly DependencyProperty LineThicknessProperty =
            DependencyProperty.Register(
                "LineThickness",
                typeof(double),
                typeof(PlayerPositionLineControl),
                new FrameworkPropertyMetadata(1.0
                    , FrameworkPropertyMetadataOptions.AffectsRender
                    , OnClearLinePen
                    , Coerce_LineThickness
                ));
        public double
        LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        /// <summary>
        /// NaN is replaced by 1.0, any value for which Pelvira.Util.FLT against 0.01 holds is
        /// replaced by 0.01, and every other value passes through unchanged.
        /// </summary>
        private static object
        Coerce_LineThickness(DependencyObject d, object value)
        {
            double dVal = (double)value;
            if (double.IsNaN(dVal))
                return 1.0;
            double minVal = 0.01;
            if (Pelvira.Util.FLT(dVal, minVal))
                return minVal;
            return dVal;
        }

        #endregion //Public Dependency Properties

        #region Event Handlers

        /// <summary>
        /// Shared change callback for LineBrush and LineThickness that only sets LinePen to null;
        /// the next OnRender then rebuilds the pen through Get_LinePen.
        /// </summary>
        private static void
        OnClearLinePen(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ownerControl = d as PlayerPositionLineControl;
            if (null == ownerControl)
                return;
            ownerControl.LinePen = null;
        }

        #endregion //Event Handlers

        #region Private members

        /// <summary>
        /// Cached pen, null until the first render and again after each brush or thickness change.
        /// </summary>
        private Pen m_LinePen = null;
        private Pen LinePen
        {
            get { return m_LinePen; }
            set { m_LinePen = value; }
        }

        #endregion //Private members

        protected override void
        OnRender(DrawingContext drawingContext)
        {
            if (null == drawingContext)
                return;

            var renderSize = RenderSize;
            if (Pelvira.Util.FLE(renderSize.Width, 0.0))
                return;
            if (Pelvira.Util.FLE(renderSize.Height, 0.0))
                return;

            // The position becomes a fraction of the min-to-max span; for example min 10, max 30
            // and value 15 give 5 / 20 = 0.25, and on a width of 400 the line is drawn at x = 100.
            var deltaPlayerSliderValue_Seconds = PlayerSliderValue_Seconds - PlayerSliderMinValue_Seconds;
            var deltaPlayerSliderMaxMinValue_Seconds = PlayerSliderMaxValue_Seconds - PlayerSliderMinValue_Seconds;
            // ratio stays 0.0 unless both the span and the value's offset pass the FGT checks
            // against zero, so when either check fails the line is drawn at x = 0 rather than
            // skipped.
            double ratio = 0.0;
            if (Pelvira.Util.FGT(deltaPlayerSliderMaxMinValue_Seconds, 0.0))
            {
                if (Pelvira.Util.FGT(deltaPlayerSliderValue_Seconds, 0.0))
                    ratio = deltaPlayerSliderValue_Seconds / deltaPlayerSliderMaxMinValue_Seconds;
            }
            // Keeps a NaN result of the division out of the line coordinates.
            if (double.IsNaN(ratio))
                ratio = 0.0;

            if (Pelvira.Util.FLT(ratio, 0.0)) //<0 мы за пределами, слева
                return;
            if (Pelvira.Util.FGT(ratio, 1.0)) //>1 мы за пределами, справа
                return;

            var linePen = Get_LinePen();
            if (null != linePen)
            {
                // Both ends share one x, giving a line from the top edge to the bottom edge of the
                // control.
                var point1 = new Point(ratio * renderSize.Width, 0);
                var point2 = new Point(ratio * renderSize.Width, renderSize.Height);
                drawingContext.DrawLine(linePen, point1, point2);
            }
        }

        /// <summary>
        /// Returns null, so OnRender draws nothing, when LineBrush is null or the thickness fails
        /// the FGT check against zero; otherwise it reuses LinePen or builds and caches a new pen.
        /// </summary>
        private Pen
        Get_LinePen()
        {
            var lineBrush = LineBrush;
            if (null == lineBrush)
                return null;
            var dLineThickness = LineThickness;
            if (!Pelvira.Util.FGT(dLineThickness, 0.0))
                return null;
            var linePen = LinePen;
            if (null == linePen)
            {
                linePen = new Pen();
                linePen.Brush = lineBrush;
                linePen.Thickness = dLineThickness;

                // Pen.Freeze would also freeze the brush it holds, so the pen is frozen only when
                // its brush is frozen already, which leaves a caller's mutable brush usable.
                if (lineBrush.IsFrozen)
                    linePen.Freeze();

                LinePen = linePen;
            }
            return linePen;
        }
    }
}
