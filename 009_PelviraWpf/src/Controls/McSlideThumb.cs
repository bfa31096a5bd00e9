using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Carries one drag report: offsets already multiplied by HorizontalStep and VerticalStep, plus
    /// a cancel flag. Canceled is true only in DragCompleted, when capture was lost while the left
    /// button was still pressed.
    /// </summary>
    public class McSlideThumbDragEventArgs : RoutedEventArgs
    {
        #region private vars

        /// <summary>
        ///     Cancellation of the transfer
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        private bool _bCanceled;

        /// <summary>
        ///     The horizontal coordinate controls
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        private double _horizontalOffset;

        /// <summary>
        ///     The vertical coordinate control
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        private double _verticalOffset;

        #endregion

        #region ctor

        /// <summary>
        ///     Instantiates a new instance of the <see cref="McSlideThumbDragEventArgs"/> class.
        /// </summary>
        /// <param name="routedEvent">Event identifier</param>
        /// <param name="horizontalOffset">The horizontal coordinate</param>
        /// <param name="verticalOffset">The vertical coordinate</param>
        /// <param name="bCanceled">Cancellation</param>
        public McSlideThumbDragEventArgs(RoutedEvent routedEvent, double horizontalOffset, double verticalOffset, bool bCanceled)
            : base(routedEvent)
        {
            _bCanceled = bCanceled;
            _horizontalOffset = horizontalOffset;
            _verticalOffset = verticalOffset;
        }

        #endregion

        #region public functions

        /// <summary>
        ///     Gets a value indicating whether the transfer was canceled
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        public bool Canceled
        {
            get { return _bCanceled; }
        }

        /// <summary>
        ///     The horizontal coordinate controls
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        public double HorizontalOffset
        {
            get { return _horizontalOffset; }
        }

        /// <summary>
        ///     The vertical coordinate control (on the screen)
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        public double VerticalOffset
        {
            get { return _verticalOffset; }
        }

        #endregion
    }

    /// <summary>
    ///     The slider
    /// </summary>
    /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
    public class McSlideThumb : ContentControl
    {
        #region private vars

        /// <summary>
        ///     Original cursor
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        private Cursor _preservedCursor;

        /// <summary>
        ///     Initial cursor position
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        private Point _preservedMousePosition;

        /// <summary>
        ///     Initial horizontal value
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп"/>
        private double _preservedHorizontalValue;

        /// <summary>
        ///     Initial vertical value
        /// </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп"/>
        private double _preservedVerticalValue;

        #endregion

        #region dependency properties

        /// <summary>Thumb is dragged only by the mouse can be vertically and horizontally, or only pushed one way</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅ, пїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅп"/>
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register(
            "Direction",
            typeof(McSlideThumbDirection),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(McSlideThumbDirection.Vertical));

        /// <summary>Horizontal value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ"/>
        public static readonly DependencyProperty HorizontalValueProperty = DependencyProperty.Register(
            "HorizontalValue",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                null,
                CoerceHorizontalValue));

        /// <summary>Lowest possible horizontal value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп"/>
        public static readonly DependencyProperty HorizontalMinValueProperty = DependencyProperty.Register(
            "HorizontalMinValue",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(0.0));

        /// <summary>The highest possible horizontal value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп"/>
        public static readonly DependencyProperty HorizontalMaxValueProperty = DependencyProperty.Register(
            "HorizontalMaxValue",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(100.0));

        /// <summary>Horizontal movement step (relative to the mouse cursor)</summary>
        /// <remarks remarks="пїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ (пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅ)"/>
        public static readonly DependencyProperty HorizontalStepProperty = DependencyProperty.Register(
            "HorizontalStep",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(1.0));

        /// <summary>Vertical value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ"/>
        public static readonly DependencyProperty VerticalValueProperty = DependencyProperty.Register(
            "VerticalValue",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                null,
                CoerceVerticalValue));

        /// <summary>Lowest possible vertical value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ[пїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп"/>
        public static readonly DependencyProperty VerticalMinValueProperty = DependencyProperty.Register(
            "VerticalMinValue",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(0.0));

        /// <summary>The upper limit of the vertical value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп"/>
        public static readonly DependencyProperty VerticalMaxValueProperty = DependencyProperty.Register(
            "VerticalMaxValue",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(100.0));

        /// <summary>Vertical movement step (relative to the mouse cursor)</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ (пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп"/>
        public static readonly DependencyProperty VerticalStepProperty = DependencyProperty.Register(
            "VerticalStep",
            typeof(double),
            typeof(McSlideThumb),
            new FrameworkPropertyMetadata(1.0));

        #endregion

        #region Routed events

        /// <summary>The event that occurs after the completion of the transfer</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ, пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅп"/>
        public static readonly RoutedEvent DragCompletedEvent = EventManager.RegisterRoutedEvent(
            "DragCompleted",
            RoutingStrategy.Bubble,
            typeof(EventHandler<McSlideThumbDragEventArgs>),
            typeof(McSlideThumb));

        /// <summary>Event that occurs in the process of dragging and moving the mouse while the highlight</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅ, пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅ пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅп пїЅпїЅпїЅпїЅпїЅп пїЅпїЅ"/>
        public static readonly RoutedEvent DragDeltaEvent = EventManager.RegisterRoutedEvent(
            "DragDelta",
            RoutingStrategy.Bubble,
            typeof(EventHandler<McSlideThumbDragEventArgs>),
            typeof(McSlideThumb));

        /// <summary>The event that occurs at the beginning of the drag</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ, пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅ пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅ"/>
        public static readonly RoutedEvent DragStartedEvent = EventManager.RegisterRoutedEvent(
            "DragStarted",
            RoutingStrategy.Bubble,
            typeof(EventHandler<McSlideThumbDragEventArgs>),
            typeof(McSlideThumb));

        #endregion

        #region ctor

        /// <summary>Initializes the <see cref="McSlideThumb"/> class.</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅ <see cref=\"McSlideThumb\"/>"/>
        static McSlideThumb()
        {
            // Set up the basic style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McSlideThumb), new FrameworkPropertyMetadata(
                typeof(McSlideThumb)));
        }

        #endregion

        #region public functions

        #region Get / set direction

        /// <summary>Gets or sets the direction</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп"/>
        public McSlideThumbDirection Direction
        {
            // The default is Vertical. With All, both values follow the mouse; with Horizontal or
            // Vertical, only that one changes.
            get { return (McSlideThumbDirection) GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        #endregion

        #region Get / set the horizontal value

        /// <summary>
        /// Clamps a new HorizontalValue into [HorizontalMinValue, HorizontalMaxValue]. The minimum
        /// is tested first, so if min exceeds max the minimum wins: min 10, max 5 and value 7 give
        /// 10. Changing min or max later does not re-clamp the current value, because nothing here
        /// calls CoerceValue when the limits change.
        /// </summary>
        private static object CoerceHorizontalValue(DependencyObject d, object baseValue)
        {
            if (d == null)
                return DependencyProperty.UnsetValue;

            var minimum = (double) d.GetValue(HorizontalMinValueProperty);
            if ((double) baseValue < minimum)
            {
                return minimum;
            }
            var maximum = (double)d.GetValue(HorizontalMaxValueProperty);
            if ((double)baseValue > maximum)
            {
                return maximum;
            }
            return baseValue;
        }

        /// <summary>Получает или задает горизонтальное значение </summary>
        public double HorizontalValue
        {
            get { return (double)GetValue(HorizontalValueProperty); }
            set { SetValue(HorizontalValueProperty, value); }
        }

        #endregion

        #region Get / set the minimum horizontal value

        /// <summary>Gets or sets the minimum horizontal value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп"/>
        public double HorizontalMinValue
        {
            get { return (double)GetValue(HorizontalMinValueProperty); }
            set { SetValue(HorizontalMinValueProperty, value); }
        }

        #endregion

        #region Get / set the maximum horizontal value

        /// <summary>Gets or sets the maximum horizontal значение</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп"/>
        public double HorizontalMaxValue
        {
            get { return (double)GetValue(HorizontalMaxValueProperty); }
            set { SetValue(HorizontalMaxValueProperty, value); }
        }

        #endregion

        #region Get / set the horizontal move step

        /// <summary>Gets or sets the horizontal movement step</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        public double HorizontalStep
        {
            // The step multiplies every pixel of mouse movement. A negative step reverses the
            // direction. A zero step leaves the value unchanged, though DragDelta still fires with
            // zero offsets.
            get { return (double)GetValue(HorizontalStepProperty); }
            set { SetValue(HorizontalStepProperty, value); }
        }

        #endregion

        #region Get / set the vertical value

        /// <summary>
        /// Uses the same clamp as the horizontal one, over the vertical limits. The minimum again
        /// wins when it exceeds the maximum, and changing the limits does not re-clamp the value.
        /// </summary>
        private static object CoerceVerticalValue(DependencyObject d, object baseValue)
        {
            if (d == null)
                return DependencyProperty.UnsetValue;

            var minimum = (double) d.GetValue(VerticalMinValueProperty);
            if ((double) baseValue < minimum)
            {
                return minimum;
            }
            var maximum = (double) d.GetValue(VerticalMaxValueProperty);
            if ((double) baseValue > maximum)
            {
                return maximum;
            }
            return baseValue;
        }

        /// <summary>Gets or sets the vertical value</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅп"/>
        public double VerticalValue
        {
            get { return (double)GetValue(VerticalValueProperty); }
            set { SetValue(VerticalValueProperty, value); }
        }

        #endregion

        #region Get / set the minimum vertical value

        /// <summary>Gets or sets the minimum vertical value (on the screen)</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп (пїЅ пїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅ)"/>
        public double VerticalMinValue
        {
            get { return (double)GetValue(VerticalMinValueProperty); }
            set { SetValue(VerticalMinValueProperty, value); }
        }

        #endregion

        #region Get / set the maximum value of the vertical

        /// <summary>Gets or sets the maximum value of the vertical (on the screen)</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅ (пїЅПїЅ пїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅ)"/>
        public double VerticalMaxValue
        {
            get { return (double)GetValue(VerticalMaxValueProperty); }
            set { SetValue(VerticalMaxValueProperty, value); }
        }

        #endregion

        #region Get / set the vertical move step

        /// <summary>Gets or sets the vertical movement step</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ / пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅ"/>
        public double VerticalStep
        {
            get { return (double)GetValue(VerticalStepProperty); }
            set { SetValue(VerticalStepProperty, value); }
        }

        #endregion

        #region Handling routed events

        /// <summary>Occurs when the user completes a drag operation. </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ, пїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅ."/>
        public event EventHandler<McSlideThumbDragEventArgs> DragCompleted
        {
            add { AddHandler(DragCompletedEvent, value); }
            remove { RemoveHandler(DragCompletedEvent, value); }
        }

        /// <summary>Occurs when the user moves a control that corresponds to a change in horizontal and/or vertical position. </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ, пїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅ пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅп пїЅпїЅпїЅпїЅпїЅп пїЅпїЅ."/>
        public event EventHandler<McSlideThumbDragEventArgs> DragDelta
        {
            add { AddHandler(DragDeltaEvent, value); }
            remove { RemoveHandler(DragDeltaEvent, value); }
        }

        /// <summary>Occurs when the user initiates dragging using the mouse. </summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅ, пїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅ пїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ пїЅпїЅпїЅпїЅпїЅпїЅпїЅп пїЅпїЅпїЅпїЅпїЅп."/>
        public event EventHandler<McSlideThumbDragEventArgs> DragStarted
        {
            add { AddHandler(DragStartedEvent, value); }
            remove { RemoveHandler(DragStartedEvent, value); }
        }

        #endregion

        #region Process InputEvent

        /// <inheritdoc />
        /// <summary>Raises the UIElement.MouseDown routed event.</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ ОС пїЅпїЅпїЅпїЅпїЅпїЅ UIElement.MouseDown."/>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // A drag is tied to mouse capture. A left press captures the mouse and
            // OnGotMouseCapture starts the drag. Each move applies a delta and puts the cursor
            // back, and losing capture ends the drag. A press already marked handled by a child
            // starts nothing.
            base.OnMouseDown(e);

            // If the exact event was processed by a Handled flag, do not process it
            if (e.Handled)
                return;

            // Left button mouse was pressed the cursor
            if (e.LeftButton == MouseButtonState.Pressed)
                CaptureMouse();

        }

        /// <inheritdoc />
        /// <summary>Raises the UIElement.MouseUp routed event.</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ ОС пїЅпїЅпїЅпїЅпїЅпїЅ UIElement.MouseUp."/>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Releasing capture is what ends a normal drag. OnLostMouseCapture then sees the
            // button released and reports the drag as not cancelled.
            base.OnMouseUp(e);

            // If the exact event was processed by a Handled flag, do not process it
            if (e.Handled)
                return;

            // Left mouse button was released and is due to be transferred to release
            if (e.LeftButton == MouseButtonState.Released && IsMouseCaptured)
                ReleaseMouseCapture();
        }

        /// <inheritdoc />
        /// <summary>Raises the Mouse.GotMouseCapture attached event</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ OS Mouse.GotMouseCapture пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ."/>
        protected override void OnGotMouseCapture(MouseEventArgs e)
        {
            // Drag state is saved whenever this element gets capture, so a drag started by any
            // CaptureMouse call begins the same way as one started by a left press. The start
            // point is kept in screen coordinates because the cursor is later put back there.
            base.OnGotMouseCapture(e);

            // If the exact event was processed by a Handled flag, do not process it
            if (e.Handled)
                return;

            // Save the original position of the cursor
            _preservedMousePosition = PointToScreen(e.GetPosition(this));

            // Saving the original values
            _preservedHorizontalValue = HorizontalValue;
            // These values are written back if the drag ends cancelled, undoing every delta
            // applied during the drag.
            _preservedVerticalValue = VerticalValue;

            // Store your cursor
            _preservedCursor = Cursor;

            // Change the cursor
            Cursor = Cursors.None;


            // Raise the drag start event with zero offsets
            RaiseEvent( new McSlideThumbDragEventArgs(DragStartedEvent, 0, 0, false) );
        }

        /// <inheritdoc />
        /// <summary>Raises the Mouse.LostMouseCapture attached event.</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ OS Mouse.LostMouseCapture пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ."/>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // This runs both for a normal release and for capture taken away. Only the left button
            // state checked below tells the two apart.
            base.OnLostMouseCapture(e);

            // If the exact event was processed by a Handled flag, do not process it
            if (e.Handled)
                return;

            // Определяем отклонение положения курсора мышки от первоначальной позиции с учетом коэффициента
            Vector relativeOffset = (PointToScreen(e.GetPosition(this)) - _preservedMousePosition);

            // These offsets cover only the movement since the last cursor reset. They are reported
            // in DragCompleted but are not added to the values. Y is negated so that moving up
            // gives a positive vertical offset.
            double horizontalOffset = relativeOffset.X * HorizontalStep;
            double verticalOffset = (-relativeOffset.Y) * VerticalStep;

            // Если нажата кнопка мышки и был отменен отпуск рукоятки вернём значения на первоначальные значения
            bool bCanceledStatus = false;
            // Capture lost with the left button still down counts as a cancel, for example when
            // another element or window takes the capture. Both values return to what they were
            // when the drag began.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                bCanceledStatus = true;
                HorizontalValue = _preservedHorizontalValue;
                VerticalValue = _preservedVerticalValue;
            }

            // Возвращаем курсор мыши на место
            SetCursorPos((int) _preservedMousePosition.X, (int) _preservedMousePosition.Y);
            // The cursor is put back at the drag's start point and the cursor hidden at drag start
            // is shown again, so it reappears where the press happened.
            Cursor = _preservedCursor;
            _preservedCursor = null;

            // Вызываем событие о окончании перетаскивания
            RaiseEvent(new McSlideThumbDragEventArgs(DragCompletedEvent, horizontalOffset, verticalOffset, bCanceledStatus));

        }

        /// <inheritdoc />
        /// <summary>Raises the UIElement.MouseMove routed event.</summary>
        /// <remarks remarks="пїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅпїЅ ОС пїЅпїЅпїЅпїЅпїЅпїЅ UIElement.MouseMove."/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Each move is measured from the saved start point, and the cursor is then sent back
            // there. Every delta is therefore the movement since the previous event, and the
            // hidden cursor never drifts toward a screen edge. A move with zero offset, such as
            // one arriving after the cursor is put back, changes nothing and raises no DragDelta.
            base.OnMouseMove(e);

            // If the exact event was processed by a Handled flag, do not process it
            if (e.Handled)
                return;

            // If the mouse control зафиксирован
            if (IsMouseCaptured)
            {
                // Определяем отклонение положения курсора мышки от первоначальной позиции с учетом коэффициента
                Vector relativeOffset = (PointToScreen(e.GetPosition(this)) - _preservedMousePosition);


                // Adjust the offset controls to avoid jerking on the stop
                if (Math.Abs(relativeOffset.X) > 0.0 || Math.Abs(relativeOffset.Y) > 0.0)
                {
                    // Вычисляем смещение рукоятки

                    double horizontalOffset = relativeOffset.X * HorizontalStep;
                    // Worked example: with HorizontalStep 0.5 and VerticalStep 2, a move of 4 px
                    // right and 3 px up gives relativeOffset (4, -3), horizontalOffset 2 and
                    // verticalOffset 6.
                    double verticalOffset = (-relativeOffset.Y) * VerticalStep;

                    //Browse direction to change the value of the bit rate handle
                    var direction = Direction;
                    // Direction only decides which values change; DragDelta always reports both
                    // offsets. The values pass through coercion, so at a limit the value stops
                    // while offsets keep arriving in DragDelta.
                    if (direction == McSlideThumbDirection.Horizontal || direction == McSlideThumbDirection.All)
                        HorizontalValue += horizontalOffset;
                    if (direction == McSlideThumbDirection.Vertical || direction == McSlideThumbDirection.All)
                        VerticalValue += verticalOffset;

                    // Back to its original place (so the mouse cursor can always start at one point)
                    SetCursorPos((int) _preservedMousePosition.X, (int) _preservedMousePosition.Y);

                    // Вызываем событие о сдвиге рукоятки, передав величину отклонения в экранных координатах и учитывая коэффициенты
                    RaiseEvent(new McSlideThumbDragEventArgs(DragDeltaEvent, horizontalOffset, verticalOffset, false));
                }

            }
        }

        /// <summary>
        /// SetCursorPos takes whole screen pixels, so the saved start point is truncated toward
        /// zero each time the cursor is put back.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool SetCursorPos(int x, int y); 

        #endregion

        #endregion
    }
}
