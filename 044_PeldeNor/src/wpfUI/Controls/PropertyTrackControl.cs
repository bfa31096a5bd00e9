/*
 * Draws one animation property track: a background, a horizontal line across the middle, one child
 * visual per property-changing span and one child visual per key frame, each filled according to
 * its view model's selected, hover and supported state. Two bound observable collections feed it.
 * Whenever either collection object or its contents change, UpdateContent rebuilds index-keyed
 * dictionaries, keeps child visuals whose index is still present, creates missing ones, detaches
 * stale ones and then invalidates rendering. Each view model's OnNeedRedraw event lets a single
 * child visual be redrawn without a full render. Span visuals come before key frame visuals in
 * child order, and the drag-and-drop snap key frame is moved to the very end, while pens are built
 * lazily, cached in fields and dropped by property-changed callbacks when their brush or thickness
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using PeldeNor.wpfUI.Interfaces;
using PeldeNor.Resources;
using PeldeNor.wpfUI.ViewModels;
using Pelvira;

namespace PeldeNor.wpfUI.Controls
{
    public class PropertyTrackControl : FrameworkElement
    {
        #region Dependency Properties

        /// <summary>
        /// Setting a new collection moves the CollectionChanged and per-item OnNeedRedraw
        /// subscriptions from the old collection to the new one and rebuilds the key frame visuals;
        /// setting null leaves no collection, so the rebuild detaches every key frame visual.
        /// </summary>
        public static readonly DependencyProperty KeyFramesCollectionProperty =
            DependencyProperty.Register("KeyFramesCollection", typeof(ObservableCollection<AnimationKeyFrame_ViewModel>), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(On_KeyFramesCollectionDepProp_Changed)));

        /// <summary>
        /// Works like KeyFramesCollectionProperty, but for span view models, whose visuals are
        /// keyed by Start_KeyFrameIndex instead of KeyFrameIndex.
        /// </summary>
        public static readonly DependencyProperty PropChangingRectCollectionProperty =
            DependencyProperty.Register("PropChangingRectCollection", typeof(ObservableCollection<AnimationPropChangingRect_ViewModel>), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(On_PropChangingRectCollectionDepProp_Changed)));

        /// <summary>
        /// Only replacing the brush triggers a re-render, because SubPropertiesDoNotAffectRender
        /// tells WPF to ignore changes made inside the current brush object.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// Besides scheduling a render, a change clears the cached middle-line pen so the next
        /// render builds a pen with the new brush.
        /// </summary>
        public static readonly DependencyProperty MiddleHorLineBrushProperty =
            DependencyProperty.Register("MiddleHorLineBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(SystemColors.ControlDarkBrush, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnClearMiddleHorLinePen)));

        /// <summary>
        /// Values pass through Coerce_MiddleHorLineThickness before they are stored, and every
        /// effective change clears the cached middle-line pen just as a brush change does.
        /// </summary>
        public static readonly DependencyProperty MiddleHorLineThicknessProperty =
            DependencyProperty.Register("MiddleHorLineThickness", typeof(double), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(OnClearMiddleHorLinePen), new CoerceValueCallback(Coerce_MiddleHorLineThickness)
                    ));

        public static readonly DependencyProperty KeyFrameFillBrushProperty =
            DependencyProperty.Register("KeyFrameFillBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(SystemColors.ControlBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Used as the key frame fill when the view model reports IsPropertySupported as false and
        /// the frame is neither selected nor hovered; the default brush object is created once,
        /// when the metadata is built.
        /// </summary>
        public static readonly DependencyProperty NotSupported_KeyFrameFillBrushProperty =
            DependencyProperty.Register("NotSupported_KeyFrameFillBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(211, 211, 211)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The fill used for both key frames and spans whose view model has IsSelected set;
        /// selection outranks hover and unsupported state in every brush choice.
        /// </summary>
        public static readonly DependencyProperty SelectedGeometryFillBrushProperty =
            DependencyProperty.Register("SelectedGeometryFillBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(SystemColors.HighlightBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The fill for hovered key frames and spans; it applies only when the item is not
        /// selected, and key frames drawn with it get no border.
        /// </summary>
        public static readonly DependencyProperty MouseOverGeometryFillBrushProperty =
            DependencyProperty.Register("MouseOverGeometryFillBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(Brushes.MediumSpringGreen, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Read only by the per-item redraw handler, where a key frame with IsUsedForSnap takes
        /// this fill ahead of every other state and loses its border.
        /// </summary>
        public static readonly DependencyProperty UsedForSnapFillBrushProperty =
            DependencyProperty.Register("UsedForSnapFillBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(Brushes.OrangeRed, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// A change clears only the cached normal border pen; the pen for unsupported frames keeps
        /// its own brush.
        /// </summary>
        public static readonly DependencyProperty KeyFrameBorderBrushProperty =
            DependencyProperty.Register("KeyFrameBorderBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(SystemColors.ControlDarkBrush, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnChangeKeyFrameBorderBrush)));

        /// <summary>
        /// A change clears only the cached border pen used for unsupported frames.
        /// </summary>
        public static readonly DependencyProperty NotSupported_KeyFrameBorderBrushProperty =
            DependencyProperty.Register("NotSupported_KeyFrameBorderBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(105, 105, 105)), FrameworkPropertyMetadataOptions.AffectsRender
                , new PropertyChangedCallback(OnClearNotSupported_KeyFrameBorderBrush)));

        /// <summary>
        /// Both border pens take their thickness from this value, so a change clears both cached
        /// pens; values are coerced by Coerce_KeyFrameBorderThickness first.
        /// </summary>
        public static readonly DependencyProperty KeyFrameBorderThicknessProperty =
            DependencyProperty.Register("KeyFrameBorderThickness", typeof(double), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(OnChangeKeyFrameBorderThickness), new CoerceValueCallback(Coerce_KeyFrameBorderThickness)
                    ));

        /// <summary>
        /// The default fill for spans that are not selected, not hovered and supported.
        /// </summary>
        public static readonly DependencyProperty PropChangingRectFillBrushProperty =
            DependencyProperty.Register("PropChangingRectFillBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(SystemColors.ControlDarkBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The span fill for view models whose IsPropertySupported is false, checked after
        /// selection and hover.
        /// </summary>
        public static readonly DependencyProperty NotSupported_PropChangingRectFillBrushProperty =
            DependencyProperty.Register("NotSupported_PropChangingRectFillBrush", typeof(Brush), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(169, 169, 169)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to 0.5, and a change schedules a re-render like the brushes above.
        /// </summary>
        public static readonly DependencyProperty KeyFrameHeightRatioProperty =
            DependencyProperty.Register("KeyFrameHeightRatio", typeof(double), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(0.5, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Declared as IAnimationSelectableItem, but the callback acts only when the value is an
        /// AnimationKeyFrame_ViewModel held by this track; there is no AffectsRender flag, and the
        /// callback changes child order instead.
        /// </summary>
        public static readonly DependencyProperty DragDrop_SnapKeyFrameProperty =
            DependencyProperty.Register("DragDrop_SnapKeyFrame", typeof(IAnimationSelectableItem), typeof(PropertyTrackControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(On_DragDrop_SnapKeyFrame_Changed)));

        static PropertyTrackControl()
        {
            // Makes the implicit style lookup use this type as its key, so a style targeting
            // PropertyTrackControl is applied to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyTrackControl), new FrameworkPropertyMetadata(typeof(PropertyTrackControl)));
        }

        #endregion Dependency Properties

        #region Private Fields

        /// <summary>
        /// KeyFrameIndex of the drag-and-drop snap frame when it belongs to this track, otherwise
        /// -1; GetVisualChild reads it as a position within the sorted key frame visuals.
        /// </summary>
        private int m_DragDrop_SnapKeyFrameIndex = -1;
        /// <summary>
        /// Sorted so that ElementAt walks the visuals in ascending KeyFrameIndex, which fixes their
        /// order among the visual children; it is diffed, not cleared, on each update, so existing
        /// visuals are kept.
        /// </summary>
        private SortedDictionary<int, /*iKeyFrameIndex=*/KeyFrameVisual> m_KeyFramesVisualDict = new SortedDictionary<int, KeyFrameVisual>();
        /// <summary>
        /// Rebuilt from scratch on each update; when two view models share an index, the later one
        /// in the collection wins, and both share one visual.
        /// </summary>
        private Dictionary<int, /*iKeyFrameIndex=*/AnimationKeyFrame_ViewModel> m_KeyFrameViewModelsDict = new Dictionary<int, AnimationKeyFrame_ViewModel>();

        /// <summary>
        /// Same ordering role as m_KeyFramesVisualDict, keyed by each span's Start_KeyFrameIndex.
        /// </summary>
        private SortedDictionary<int, /*start_iKeyFrameIndex=*/PropChangingRectVisual> m_PropChangingRectVisualDict = new SortedDictionary<int, PropChangingRectVisual>();
        /// <summary>
        /// Rebuilt on each update like m_KeyFrameViewModelsDict; it serves
        /// GetPropChangingRectViewModel.
        /// </summary>
        private Dictionary<int, /*start_iKeyFrameIndex=*/AnimationPropChangingRect_ViewModel> m_PropChangingRectViewModelsDict = new Dictionary<int, AnimationPropChangingRect_ViewModel>();

        #endregion Private Fields

        #region Constructors

        public PropertyTrackControl()
        {
            // Turning clipping off lets the background, line and child visuals show even where
            // they reach past the control's layout bounds.
            this.ClipToBounds = false;
        }

        #endregion Constructors

        #region Properties

        public ObservableCollection<AnimationKeyFrame_ViewModel> KeyFramesCollection
        {
            get { return (ObservableCollection<AnimationKeyFrame_ViewModel>)GetValue(KeyFramesCollectionProperty); }
            set { SetValue(KeyFramesCollectionProperty, value); }
        }

        private static void On_KeyFramesCollectionDepProp_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyTrackControl propTrackCtrl = d as PropertyTrackControl;
            if (propTrackCtrl == null)
            {
                return;
            }

            ObservableCollection<AnimationKeyFrame_ViewModel> oldKeyFrames = e.OldValue as ObservableCollection<AnimationKeyFrame_ViewModel>;
            ObservableCollection<AnimationKeyFrame_ViewModel> newKeyFrames = e.NewValue as ObservableCollection<AnimationKeyFrame_ViewModel>;
            // Both values are cast with as, so a value of any other type arrives as null and is
            // treated like having no collection.
            propTrackCtrl.On_KeyFramesCollectionDepProp_Changed(oldKeyFrames, newKeyFrames);
        }

        //----------------------------------------------------------
        public ObservableCollection<AnimationPropChangingRect_ViewModel> PropChangingRectCollection
        {
            get { return (ObservableCollection<AnimationPropChangingRect_ViewModel>)GetValue(PropChangingRectCollectionProperty); }
            set { SetValue(PropChangingRectCollectionProperty, value); }
        }

        private static void On_PropChangingRectCollectionDepProp_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyTrackControl propTrackCtrl = d as PropertyTrackControl;
            if (propTrackCtrl == null)
            {
                return;
            }

            ObservableCollection<AnimationPropChangingRect_ViewModel> oldObs = e.OldValue as ObservableCollection<AnimationPropChangingRect_ViewModel>;
            ObservableCollection<AnimationPropChangingRect_ViewModel> newObs = e.NewValue as ObservableCollection<AnimationPropChangingRect_ViewModel>;
            // Same forwarding as for the key frame collection, here to the span overload.
            propTrackCtrl.On_PropChangingRectCollectionDepProp_Changed(oldObs, newObs);
        }

        //----------------------------------------------------------
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        //----------------------------------------------------------
        public Brush MiddleHorLineBrush
        {
            get { return (Brush)GetValue(MiddleHorLineBrushProperty); }
            set { SetValue(MiddleHorLineBrushProperty, value); }
        }

        //----------------------------------------------------------
        public double MiddleHorLineThickness
        {
            get { return (double)GetValue(MiddleHorLineThicknessProperty); }
            set { SetValue(MiddleHorLineThicknessProperty, value); }
        }

        private static object Coerce_MiddleHorLineThickness(DependencyObject d, object value)
        {
            // Returns the thickness to store: NaN becomes 1.0, a value for which Util.FLT(value,
            // 0.01) holds becomes 0.01, and anything else is kept as given.
            double fValue = (double)value;
            if (Double.IsNaN(fValue))
            {
                return 1.0;
            }

            const double fThicknessMin = 0.01;
            if (Util.FLT(fValue, fThicknessMin))
            {
                return fThicknessMin;
            }

            return fValue;
        }

        private static void OnClearMiddleHorLinePen(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyTrackControl this_ = d as PropertyTrackControl;
            if (this_ == null)
            {
                return;
            }

            // Dropping the cached pen is enough, because Get_MiddleHorLinePen builds a new one
            // from the current brush and thickness on the next render, which AffectsRender
            // schedules.
            this_.MiddleHorLinePen = null;
        }

        //----------------------------------------------------------
        public Brush KeyFrameFillBrush
        {
            get { return (Brush)GetValue(KeyFrameFillBrushProperty); }
            set { SetValue(KeyFrameFillBrushProperty, value); }
        }

        //----------------------------------------------------------
        public Brush NotSupported_KeyFrameFillBrush
        {
            get { return (Brush)GetValue(NotSupported_KeyFrameFillBrushProperty); }
            set { SetValue(NotSupported_KeyFrameFillBrushProperty, value); }
        }

        //----------------------------------------------------------
        public Brush SelectedGeometryFillBrush
        {
            get { return (Brush)GetValue(SelectedGeometryFillBrushProperty); }
            set { SetValue(SelectedGeometryFillBrushProperty, value); }
        }

        //----------------------------------------------------------
        public Brush MouseOverGeometryFillBrush
        {
            get { return (Brush)GetValue(MouseOverGeometryFillBrushProperty); }
            set { SetValue(MouseOverGeometryFillBrushProperty, value); }
        }

        //----------------------------------------------------------
        public Brush UsedForSnapFillBrush
        {
            get { return (Brush)GetValue(UsedForSnapFillBrushProperty); }
            set { SetValue(UsedForSnapFillBrushProperty, value); }
        }

        //----------------------------------------------------------
        public Brush KeyFrameBorderBrush
        {
            get { return (Brush)GetValue(KeyFrameBorderBrushProperty); }
            set { SetValue(KeyFrameBorderBrushProperty, value); }
        }

        private static void OnChangeKeyFrameBorderBrush(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Called for a KeyFrameBorderBrush change; a sender of another type becomes null and
            // is ignored by the helper.
            ClearKeyFrameBorderPen(d as PropertyTrackControl);
        }

        private static void ClearKeyFrameBorderPen(PropertyTrackControl propTrackControl)
        {
            if (propTrackControl == null)
            {
                return;
            }

            // The next Get_KeyFrameBorderPen call then builds a pen from the current brush and
            // thickness.
            propTrackControl.KeyFrameBorderPen = null;
        }

        //-----------------------------------------------------------

        public Brush NotSupported_KeyFrameBorderBrush
        {
            get { return (Brush)GetValue(NotSupported_KeyFrameBorderBrushProperty); }
            set { SetValue(NotSupported_KeyFrameBorderBrushProperty, value); }
        }

        private static void OnClearNotSupported_KeyFrameBorderBrush(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same pattern for the unsupported-frame border brush.
            ClearNotSupportedKeyFrameBorderPen(d as PropertyTrackControl);
        }

        private static void ClearNotSupportedKeyFrameBorderPen(PropertyTrackControl propTrackControl)
        {
            if (propTrackControl == null)
            {
                return;
            }

            propTrackControl.NotSupported_KeyFrameBorderPen = null;
        }

        //------------------------------------------------------------------
        public double KeyFrameBorderThickness
        {
            get { return (double)GetValue(KeyFrameBorderThicknessProperty); }
            set { SetValue(KeyFrameBorderThicknessProperty, value); }
        }

        private static object Coerce_KeyFrameBorderThickness(DependencyObject d, object value)
        {
            // Same rule as Coerce_MiddleHorLineThickness with a larger floor: NaN becomes 1.0 and
            // a value for which Util.FLT(value, 0.5) holds becomes 0.5.
            double fValue = (double)value;
            if (Double.IsNaN(fValue))
            {
                return 1.0;
            }

            const double fThicknessMin = 0.5;
            if (Util.FLT(fValue, fThicknessMin))
            {
                return fThicknessMin;
            }

            return fValue;
        }

        private static void OnChangeKeyFrameBorderThickness(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Both cached border pens are dropped, because both are built with this one thickness.
            ClearKeyFrameBorderPen(d as PropertyTrackControl);
            ClearNotSupportedKeyFrameBorderPen(d as PropertyTrackControl);
        }

        //---------------------------------------------------------
        public Brush PropChangingRectFillBrush
        {
            get { return (Brush)GetValue(PropChangingRectFillBrushProperty); }
            set { SetValue(PropChangingRectFillBrushProperty, value); }
        }

        //---------------------------------------------------------
        public Brush NotSupported_PropChangingRectFillBrush
        {
            get { return (Brush)GetValue(NotSupported_PropChangingRectFillBrushProperty); }
            set { SetValue(NotSupported_PropChangingRectFillBrushProperty, value); }
        }

        //---------------------------------------------------------
        public double KeyFrameHeightRatio
        {
            get { return (double)GetValue(KeyFrameHeightRatioProperty); }
            set { SetValue(KeyFrameHeightRatioProperty, value); }
        }

        //--------------------------------------------------------
        public IAnimationSelectableItem DragDrop_SnapKeyFrame
        {
            get { return (IAnimationSelectableItem)GetValue(DragDrop_SnapKeyFrameProperty); }
            set { SetValue(DragDrop_SnapKeyFrameProperty, value); }
        }

        private static void On_DragDrop_SnapKeyFrame_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyTrackControl propTrackCtrl = d as PropertyTrackControl;
            if (propTrackCtrl == null)
            {
                return;
            }

            // The result stays -1 when the new value is null, is not a key frame view model, or is
            // a key frame of another track.
            int iDragDrop_SnapKeyFrameIndex = -1;
            AnimationKeyFrame_ViewModel keyFrameViewModel = e.NewValue as AnimationKeyFrame_ViewModel;
            if (keyFrameViewModel != null)
            {
                // Membership is a linear search over this track's view models, so only a frame
                // shown here can become the snap frame.
                if (propTrackCtrl.m_KeyFrameViewModelsDict.Values.Contains(keyFrameViewModel))
                {
                    iDragDrop_SnapKeyFrameIndex = keyFrameViewModel.KeyFrameIndex;
                }
            }

            propTrackCtrl.m_DragDrop_SnapKeyFrameIndex = iDragDrop_SnapKeyFrameIndex;


            // After the index is stored, the visual under that key, if any, is detached and
            // re-attached as a visual child while GetVisualChild already uses the new index; when
            // no key equals the index nothing happens.
            if (propTrackCtrl.m_KeyFramesVisualDict.ContainsKey(propTrackCtrl.m_DragDrop_SnapKeyFrameIndex))
            {
                KeyFrameVisual keyFrameVisual = propTrackCtrl.m_KeyFramesVisualDict[propTrackCtrl.m_DragDrop_SnapKeyFrameIndex];
                if (keyFrameVisual != null)
                {
                    propTrackCtrl.RemoveVisualChild(keyFrameVisual);
                    propTrackCtrl.AddVisualChild(keyFrameVisual);
                }
            }
        }

        //-------------------------------------------------------------------

        private Pen MiddleHorLinePen
        {
            get { return m_MidlleHorLinePen; }
            set { m_MidlleHorLinePen = value; }
        }
        /// <summary>
        /// Cached pen; null means Get_MiddleHorLinePen must build a new one, which every brush or
        /// thickness change forces.
        /// </summary>
        private Pen m_MidlleHorLinePen;

        /// <summary>
        /// Null until Get_KeyFrameBorderPen first succeeds, and reset to null by the brush and
        /// thickness callbacks.
        /// </summary>
        private Pen KeyFrameBorderPen
        {
            get { return m_KeyFrameBorderPen; }
            set { m_KeyFrameBorderPen = value; }
        }
        private Pen m_KeyFrameBorderPen;

        /// <summary>
        /// Cache for unsupported frames, built and reset the same way, with its own brush but the
        /// shared thickness.
        /// </summary>
        private Pen NotSupported_KeyFrameBorderPen
        {
            get { return m_NotSupported_KeyFrameBorderPen; }
            set { m_NotSupported_KeyFrameBorderPen = value; }
        }
        private Pen m_NotSupported_KeyFrameBorderPen;

        #endregion Properties

        #region Protected FrameworkElement Visual Children + Drawing
        protected override int VisualChildrenCount
        {
            // Spans and key frames together: for example 2 span visuals and 5 key frame visuals
            // give 7 children, and GetVisualChild maps indexes 0 to 6 onto them.
            get { return 0 + m_PropChangingRectVisualDict.Keys.Count + m_KeyFramesVisualDict.Keys.Count; }
        }


        /// <summary>
        /// Maps a child index to a visual: indexes below the span count pick spans in key order,
        /// and the rest pick key frame visuals, so key frames are drawn above spans; any exception
        /// or out-of-range index yields null.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            try
            {
                int iStartVisualKey = 0;

                // --- m_PropChangingRectVisualDict
                int iPropChangingRectVisualKeysCount = m_PropChangingRectVisualDict.Keys.Count;
                // With 2 spans, indexes 0 and 1 land here and pick the first and second span by
                // ascending Start_KeyFrameIndex.
                if (iStartVisualKey <= index && (index - iStartVisualKey) < iPropChangingRectVisualKeysCount)
                {
                    // PropChangingRect drawn first !

                    KeyValuePair<int, PropChangingRectVisual> impactRectKeyValue = m_PropChangingRectVisualDict.ElementAt(index - iStartVisualKey);

                    return impactRectKeyValue.Value;
                }


                // The key frame range starts after the spans, so with 2 spans child index 2 is key
                // frame position 0.
                iStartVisualKey += iPropChangingRectVisualKeysCount;


                // --- m_KeyFramesVisualDict: drawn last !

                int iKeyFramesVisualCount = m_KeyFramesVisualDict.Keys.Count;
                if (iStartVisualKey <= index && (index - iStartVisualKey) < iKeyFramesVisualCount)
                {
                    int iKeyFrameIndex = index - iStartVisualKey;
                    // When a snap index is set, the last position shows the snap frame and the
                    // positions from it onward shift up by one: with 5 key frames and snap index
                    // 2, positions 0 to 4 map to 0, 1, 3, 4, 2.
                    if (m_DragDrop_SnapKeyFrameIndex >= 0)
                    {
                        // КадрАнимации для DragDrop_Snap НЕОБХОДИМО отрисовать ПОСЛЕДНИМ !
                        if (iKeyFrameIndex == (iKeyFramesVisualCount - 1))
                        {
                            // The last slot always takes the snap frame, so it is drawn above
                            // every other key frame.
                            iKeyFrameIndex = m_DragDrop_SnapKeyFrameIndex;
                        }
                        else if (iKeyFrameIndex >= m_DragDrop_SnapKeyFrameIndex)
                        {
                            // Skips over the snap frame's own slot, because that slot is reused at
                            // the end.
                            iKeyFrameIndex += 1;
                        }
                    }

                    // SortedDictionary<int, KeyFrameVisual> m_KeyFramesVisualDict : KeyFrameVisual.KeyFrameViewModel.KeyFrameIndex<int>
                    return m_KeyFramesVisualDict.ElementAt(iKeyFrameIndex).Value;
                }

                iStartVisualKey += iKeyFramesVisualCount;
            }
            catch (Exception)
            {
            }

            // Reached when the index is beyond both ranges or an exception was swallowed.
            return null;
        }

        /// <summary>
        /// Paints the control's own layer, background then middle line, and then asks each span
        /// visual and each key frame visual to draw itself with brushes picked from its view
        /// model's state; child visuals appear above this layer.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (drawingContext == null)
            {
                return;
            }

            Size renderSize = this.RenderSize;
            // When Util.FLE flags the width or the height against 0, nothing is drawn and the
            // child visuals are not asked to redraw.
            if (Util.FLE(renderSize.Width, 0))
            {
                return;
            }
            if (Util.FLE(renderSize.Height, 0))
            {
                return;
            }

            // --- Фон ---
            Brush penBackground = this.Background;
            if (penBackground != null)
            {
                // The rectangle covers the whole render size with no outline.
                drawingContext.DrawRectangle(penBackground, null, new Rect(0, 0, renderSize.Width, renderSize.Height));
            }

            Pen pMidlleHorLinePen = Get_MiddleHorLinePen();
            if (pMidlleHorLinePen != null)
            {
                // The line runs at half the height across the full width: with a height of 30 and
                // a width of 200 it goes from (0, 15) to (200, 15).
                Point ptMiddleHorLinePoint1 = new Point(0, renderSize.Height / 2.0);
                Point ptMiddleHorLinePoint2 = new Point(renderSize.Width, renderSize.Height / 2.0);
                drawingContext.DrawLine(pMidlleHorLinePen, ptMiddleHorLinePoint1, ptMiddleHorLinePoint2);
            }

            Brush mouseOverGeometryFillBrush = this.MouseOverGeometryFillBrush;
            Brush selectedGeometryFillBrush = this.SelectedGeometryFillBrush;
            Brush propChangingRect_FillBrush = this.PropChangingRectFillBrush;
            Brush notSupported_PropChangingRect_FillBrush = this.NotSupported_PropChangingRectFillBrush;

            // Brush choice order is selected, then hover, then unsupported, then the default; a
            // span whose chosen brush is null is not redrawn, and IsUsedForSnap is not consulted
            // here.
            foreach (PropChangingRectVisual propChangingRectVisual in m_PropChangingRectVisualDict.Values)
            {
                if (propChangingRectVisual != null)
                {
                    Brush fillBrush = propChangingRect_FillBrush;
                    AnimationPropChangingRect_ViewModel propChangingRectViewModel = propChangingRectVisual.PropChangingRectViewModel;
                    if (propChangingRectViewModel != null)
                    {
                        if (propChangingRectViewModel.IsSelected)
                        {
                            fillBrush = selectedGeometryFillBrush;
                        }
                        else if (propChangingRectViewModel.IsMouseHover)
                        {
                            fillBrush = mouseOverGeometryFillBrush;
                        }
                        else if (!propChangingRectViewModel.IsPropertySupported)
                        {
                            fillBrush = notSupported_PropChangingRect_FillBrush;
                        }
                    }

                    if (fillBrush != null)
                    {
                        propChangingRectVisual.Draw(fillBrush);
                    }
                }
            }


            // Both pens come from cached fields, so building them costs only once per brush or
            // thickness change.
            Pen pKeyFrameBorderPen = Get_KeyFrameBorderPen();
            Pen pNotSupportedKeyFrameBorderPen = Get_NotSupportedKeyFrameBorderPen();

            Brush keyFrameFillBrush = this.KeyFrameFillBrush;
            Brush notSupportedKeyFrameFillBrush = this.NotSupported_KeyFrameFillBrush;

            foreach (KeyFrameVisual keyFrameVisual in m_KeyFramesVisualDict.Values)
            {
                if (keyFrameVisual != null)
                {
                    Brush fillBrush = keyFrameFillBrush;
                    Pen borderPen = pKeyFrameBorderPen;

                    AnimationKeyFrame_ViewModel keyFrameViewModel = keyFrameVisual.KeyFrameViewModel;
                    if (keyFrameViewModel != null)
                    {
                        // Selected and hovered frames are drawn without a border, while
                        // unsupported frames use their own border pen, which may be null.
                        if (keyFrameViewModel.IsSelected)
                        {
                            fillBrush = selectedGeometryFillBrush;
                            borderPen = null;
                        }
                        else if (keyFrameViewModel.IsMouseHover)
                        {
                            fillBrush = mouseOverGeometryFillBrush;
                            borderPen = null;
                        }
                        else if (!keyFrameViewModel.IsPropertySupported)
                        {
                            fillBrush = notSupportedKeyFrameFillBrush;
                            borderPen = pNotSupportedKeyFrameBorderPen;
                        }
                    }

                    // A frame is redrawn when its fill brush is set or the normal border pen
                    // exists, so Draw can receive a null pen or a null brush.
                    if ((fillBrush != null) || (pKeyFrameBorderPen != null))
                    {
                        keyFrameVisual.Draw(borderPen, fillBrush);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the view model registered under that KeyFrameIndex by the last update, or null
        /// when there is none.
        /// </summary>
        public AnimationKeyFrame_ViewModel GetKeyFrameViewModel(int iKeyFrameIndex)
        {
            if (m_KeyFrameViewModelsDict == null)
            {
                return null;
            }
            if (!m_KeyFrameViewModelsDict.ContainsKey(iKeyFrameIndex))
            {
                return null;
            }

            return m_KeyFrameViewModelsDict[iKeyFrameIndex];
        }

        /// <summary>
        /// Returns the span view model registered under that start index by the last update, or
        /// null when there is none.
        /// </summary>
        public AnimationPropChangingRect_ViewModel GetPropChangingRectViewModel(int iStartKeyFrameIndex)
        {
            if (m_PropChangingRectViewModelsDict == null)
            {
                return null;
            }
            if (!m_PropChangingRectViewModelsDict.ContainsKey(iStartKeyFrameIndex))
            {
                return null;
            }

            return m_PropChangingRectViewModelsDict[iStartKeyFrameIndex];
        }

        #endregion Protected FrameworkElement Visual Children + Drawing

        #region Private Methods

        /// <summary>
        /// The old collection is unhooked first, including each item's OnNeedRedraw, so neither it
        /// nor its items keep calling into this control; the new one is then hooked and the visuals
        /// rebuilt.
        /// </summary>
        private void On_KeyFramesCollectionDepProp_Changed(ObservableCollection<AnimationKeyFrame_ViewModel> oldValue, ObservableCollection<AnimationKeyFrame_ViewModel> newValue)
        {
            if (oldValue != null)
            {
                oldValue.CollectionChanged -= new NotifyCollectionChangedEventHandler(KeyFrames_CollectionChanged);

                foreach (AnimationKeyFrame_ViewModel keyFrame in oldValue)
                {
                    if (keyFrame != null)
                    {
                        keyFrame.OnNeedRedraw -= On_KeyFrameViewModel_NeedRedraw;
                    }
                }
            }

            if (newValue != null)
            {
                newValue.CollectionChanged += new NotifyCollectionChangedEventHandler(KeyFrames_CollectionChanged);

                foreach (AnimationKeyFrame_ViewModel keyFrame in newValue)
                {
                    if (keyFrame != null)
                    {
                        keyFrame.OnNeedRedraw += On_KeyFrameViewModel_NeedRedraw;
                    }
                }
            }

            UpdateContent();
        }

        private void KeyFrames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The rebuild runs for every action, including Reset and Move.
            UpdateContent();

            // Item subscriptions change only for Add, Remove and Replace; for Reset and Move the
            // per-item OnNeedRedraw handlers stay as they were.
            if ((e.Action == NotifyCollectionChangedAction.Add) ||
                (e.Action == NotifyCollectionChangedAction.Remove) ||
                (e.Action == NotifyCollectionChangedAction.Replace)
                )
            {
                if (e.OldItems != null)
                {
                    foreach (AnimationKeyFrame_ViewModel animationKeyFrame_ViewModel in e.OldItems)
                    {
                        if (animationKeyFrame_ViewModel != null)
                        {
                            animationKeyFrame_ViewModel.OnNeedRedraw -= On_KeyFrameViewModel_NeedRedraw;
                        }
                    }
                }

                if (e.NewItems != null)
                {
                    foreach (AnimationKeyFrame_ViewModel animationKeyFrame_ViewModel in e.NewItems)
                    {
                        if (animationKeyFrame_ViewModel != null)
                        {
                            animationKeyFrame_ViewModel.OnNeedRedraw += On_KeyFrameViewModel_NeedRedraw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same hand-over as for key frames, for the span collection and its items' OnNeedRedraw
        /// events.
        /// </summary>
        private void On_PropChangingRectCollectionDepProp_Changed(ObservableCollection<AnimationPropChangingRect_ViewModel> oldValue, ObservableCollection<AnimationPropChangingRect_ViewModel> newValue)
        {
            if (oldValue != null)
            {
                oldValue.CollectionChanged -= new NotifyCollectionChangedEventHandler(PropChangindRect_CollectionChanged);

                foreach (AnimationPropChangingRect_ViewModel keyFrame in oldValue)
                {
                    if (keyFrame != null)
                    {
                        keyFrame.OnNeedRedraw -= On_PropChangingRectViewModel_NeedRedraw;
                    }
                }
            }

            if (newValue != null)
            {
                newValue.CollectionChanged += new NotifyCollectionChangedEventHandler(PropChangindRect_CollectionChanged);

                foreach (AnimationPropChangingRect_ViewModel keyFrame in newValue)
                {
                    if (keyFrame != null)
                    {
                        keyFrame.OnNeedRedraw += On_PropChangingRectViewModel_NeedRedraw;
                    }
                }
            }

            UpdateContent();
        }

        private void PropChangindRect_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilds for every action; as with key frames, only Add, Remove and Replace touch
            // the per-item subscriptions.
            UpdateContent();

            if ((e.Action == NotifyCollectionChangedAction.Add) ||
                (e.Action == NotifyCollectionChangedAction.Remove) ||
                (e.Action == NotifyCollectionChangedAction.Replace)
                )
            {
                if (e.OldItems != null)
                {
                    foreach (AnimationPropChangingRect_ViewModel animationPropChangingRect_ViewModel in e.OldItems)
                    {
                        if (animationPropChangingRect_ViewModel != null)
                        {
                            animationPropChangingRect_ViewModel.OnNeedRedraw -= On_PropChangingRectViewModel_NeedRedraw;
                        }
                    }
                }

                if (e.NewItems != null)
                {
                    foreach (AnimationPropChangingRect_ViewModel animationPropChangingRect_ViewModel in e.NewItems)
                    {
                        if (animationPropChangingRect_ViewModel != null)
                        {
                            animationPropChangingRect_ViewModel.OnNeedRedraw += On_PropChangingRectViewModel_NeedRedraw;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Key frame visuals are synced first, then span visuals, and only then is a render
        /// requested, so OnRender sees both dictionaries up to date.
        /// </summary>
        private void UpdateContent()
        {
            Update_KeyFramesVisualDict();

            Update_PropCHangingRectVisualDict();

            this.InvalidateVisual();
        }


        /// <summary>
        /// Diffs the key frame visuals against the bound collection: keys present before are marked
        /// for deletion, each view model found unmarks its index, missing visuals are created, and
        /// marked keys are detached and removed; for example visuals 0, 2, 5 and a collection with
        /// indexes 2, 5, 7 keep 2 and 5, create 7 and remove 0.
        /// </summary>
        private void Update_KeyFramesVisualDict()
        {
            HashSet<int> visualKeyFrameIndexesToDelete = new HashSet<int>();
            if (m_KeyFramesVisualDict != null)
            {
                // Перед update запоминаем все индексы; оставшиеся после update удаляем в конце
                foreach (var index in m_KeyFramesVisualDict.Keys)
                {
                    visualKeyFrameIndexesToDelete.Add(index);
                }
            }

            // Cleared so that view models no longer in the collection are dropped, while the
            // visual dictionary is diffed so existing visuals are kept.
            m_KeyFrameViewModelsDict.Clear();

            ObservableCollection<AnimationKeyFrame_ViewModel> keyFramesCollection = this.KeyFramesCollection;
            if (keyFramesCollection != null)
            {
                foreach (AnimationKeyFrame_ViewModel keyFrame_ViewModel in keyFramesCollection)
                {
                    if (keyFrame_ViewModel != null)
                    {
                        int iKeyFrameIndex = keyFrame_ViewModel.KeyFrameIndex;

                        if (visualKeyFrameIndexesToDelete.Contains(iKeyFrameIndex))
                        {
                            visualKeyFrameIndexesToDelete.Remove(iKeyFrameIndex);
                        }

                        m_KeyFrameViewModelsDict[iKeyFrameIndex] = keyFrame_ViewModel;

                        KeyFrameVisual keyFrameVisual = null;
                        if (m_KeyFramesVisualDict.ContainsKey(iKeyFrameIndex))
                        {
                            keyFrameVisual = m_KeyFramesVisualDict[iKeyFrameIndex];
                        }
                        // A null entry under an existing key is treated like a missing one and
                        // replaced.
                        if (keyFrameVisual == null)
                        {
                            // The new visual receives this control and its index, and is
                            // registered as both a logical and a visual child before being stored,
                            // so the child count includes it.
                            keyFrameVisual = new KeyFrameVisual(this, iKeyFrameIndex);

                            this.AddLogicalChild(keyFrameVisual);
                            this.AddVisualChild(keyFrameVisual);

                            m_KeyFramesVisualDict[iKeyFrameIndex] = keyFrameVisual;
                        }
                    }
                }
            }

            // Whatever is still marked has no view model any more; its visual is detached as a
            // logical and a visual child before its key is dropped.
            foreach (var iKeyFrameIndex in visualKeyFrameIndexesToDelete)
            {
                if (m_KeyFramesVisualDict.ContainsKey(iKeyFrameIndex))
                {
                    KeyFrameVisual keyFrameVisual = m_KeyFramesVisualDict[iKeyFrameIndex];
                    if (keyFrameVisual != null)
                    {
                        this.RemoveLogicalChild(keyFrameVisual);
                        this.RemoveVisualChild(keyFrameVisual);
                    }

                    m_KeyFramesVisualDict.Remove(iKeyFrameIndex);
                }
            }
        }

        /// <summary>
        /// Same diffing as Update_KeyFramesVisualDict, keyed by Start_KeyFrameIndex, so spans
        /// sharing a start index share one visual.
        /// </summary>
        private void Update_PropCHangingRectVisualDict()
        {
            HashSet<int> visualStartKeyFrameIndexesToDelete = new HashSet<int>();
            if (m_PropChangingRectVisualDict != null)
            {
                // Перед update запоминаем все индексы; оставшиеся после update удаляем в конце
                foreach (var indexKeyValue in m_PropChangingRectVisualDict.Keys)
                {
                    visualStartKeyFrameIndexesToDelete.Add(indexKeyValue);
                }
            }

            m_PropChangingRectViewModelsDict.Clear();

            ObservableCollection<AnimationPropChangingRect_ViewModel> propChangingRectCollection = this.PropChangingRectCollection;
            if (propChangingRectCollection != null)
            {
                foreach (AnimationPropChangingRect_ViewModel propChangingRect_ViewModel in propChangingRectCollection)
                {
                    if (propChangingRect_ViewModel != null)
                    {
                        int iStartKeyFrameIndex = propChangingRect_ViewModel.Start_KeyFrameIndex;

                        if (visualStartKeyFrameIndexesToDelete.Contains(iStartKeyFrameIndex))
                        {
                            visualStartKeyFrameIndexesToDelete.Remove(iStartKeyFrameIndex);
                        }

                        m_PropChangingRectViewModelsDict[iStartKeyFrameIndex] = propChangingRect_ViewModel;

                        PropChangingRectVisual propChangingRectVisual = null;
                        if (m_PropChangingRectVisualDict.ContainsKey(iStartKeyFrameIndex))
                        {
                            propChangingRectVisual = m_PropChangingRectVisualDict[iStartKeyFrameIndex];
                        }
                        if (propChangingRectVisual == null)
                        {
                            propChangingRectVisual = new PropChangingRectVisual(this, iStartKeyFrameIndex);

                            this.AddLogicalChild(propChangingRectVisual);
                            this.AddVisualChild(propChangingRectVisual);

                            m_PropChangingRectVisualDict[iStartKeyFrameIndex] = propChangingRectVisual;
                        }
                    }
                }
            }

            foreach (var iStartKeyFrameIndex in visualStartKeyFrameIndexesToDelete)
            {
                if (m_PropChangingRectVisualDict.ContainsKey(iStartKeyFrameIndex))
                {
                    PropChangingRectVisual propChangingRectVisual = m_PropChangingRectVisualDict[iStartKeyFrameIndex];
                    if (propChangingRectVisual != null)
                    {
                        this.RemoveLogicalChild(propChangingRectVisual);
                        this.RemoveVisualChild(propChangingRectVisual);
                    }

                    m_PropChangingRectVisualDict.Remove(iStartKeyFrameIndex);
                }
            }
        }

        /// <summary>
        /// Redraws one key frame visual straight away, without InvalidateVisual, looking it up by
        /// the view model's current KeyFrameIndex; a sender of another type or an index with no
        /// visual is ignored.
        /// </summary>
        private void On_KeyFrameViewModel_NeedRedraw(object sender, EventArgs args)
        {
            AnimationKeyFrame_ViewModel viewModel = sender as AnimationKeyFrame_ViewModel;
            if (viewModel == null)
            {
                return;
            }

            int index = viewModel.KeyFrameIndex;
            if (m_KeyFramesVisualDict == null)
            {
                return;
            }
            if (!m_KeyFramesVisualDict.ContainsKey(index))
            {
                return;
            }

            KeyFrameVisual keyFrameVisual = m_KeyFramesVisualDict[index];
            if (keyFrameVisual == null)
            {
                return;
            }

            Pen pKeyFrameBorderPen = Get_KeyFrameBorderPen();
            Pen pNotSupportedKeyFrameBorderPen = Get_NotSupportedKeyFrameBorderPen();

            Brush keyFrameFillBrush = this.KeyFrameFillBrush;
            Brush notSupportedKeyFrameFillBrush = this.NotSupported_KeyFrameFillBrush;

            Brush selectedGeometryFillBrush = this.SelectedGeometryFillBrush;
            Brush mouseOverGeometryFillBrush = this.MouseOverGeometryFillBrush;
            Brush usedForSnapFillBrush = this.UsedForSnapFillBrush;

            Brush fillBrush = keyFrameFillBrush;
            Pen borderPen = pKeyFrameBorderPen;

            // Snap state is checked first, then selected, hover and unsupported, so a frame both
            // selected and used for snap gets UsedForSnapFillBrush; the first three drop the
            // border.
            if (viewModel.IsUsedForSnap)
            {
                fillBrush = usedForSnapFillBrush;
                borderPen = null;
            }
            else if (viewModel.IsSelected)
            {
                fillBrush = selectedGeometryFillBrush;
                borderPen = null;
            }
            else if (viewModel.IsMouseHover)
            {
                fillBrush = mouseOverGeometryFillBrush;
                borderPen = null;
            }
            else if (!viewModel.IsPropertySupported)
            {
                fillBrush = notSupportedKeyFrameFillBrush;
                borderPen = pNotSupportedKeyFrameBorderPen;
            }

            // Called whatever was chosen, even with a null brush or a null pen.
            keyFrameVisual.Draw(borderPen, fillBrush);
        }

        /// <summary>
        /// Redraws one span visual found by its Start_KeyFrameIndex; the brush choice matches
        /// OnRender, and the visual is left untouched when that brush is null.
        /// </summary>
        private void On_PropChangingRectViewModel_NeedRedraw(object sender, EventArgs args)
        {
            AnimationPropChangingRect_ViewModel viewModel = sender as AnimationPropChangingRect_ViewModel;
            if (viewModel == null)
            {
                return;
            }

            int index = viewModel.Start_KeyFrameIndex;
            if (m_PropChangingRectVisualDict == null)
            {
                return;
            }
            if (!m_PropChangingRectVisualDict.ContainsKey(index))
            {
                return;
            }

            PropChangingRectVisual propChangingRectVisual = m_PropChangingRectVisualDict[index];
            if (propChangingRectVisual == null)
            {
                return;
            }

            Brush propChangingRect_FillBrush = this.PropChangingRectFillBrush;
            Brush notSupported_PropChangingRect_FillBrush = this.NotSupported_PropChangingRectFillBrush;

            Brush selectedGeometryFillBrush = this.SelectedGeometryFillBrush;
            Brush mouseOverGeometryFillBrush = this.MouseOverGeometryFillBrush;

            Brush fillBrush = propChangingRect_FillBrush;

            if (viewModel.IsSelected)
            {
                fillBrush = selectedGeometryFillBrush;
            }
            else if (viewModel.IsMouseHover)
            {
                fillBrush = mouseOverGeometryFillBrush;
            }
            else if (!viewModel.IsPropertySupported)
            {
                fillBrush = notSupported_PropChangingRect_FillBrush;
            }
            if (fillBrush == null)
            {
                return;
            }

            propChangingRectVisual.Draw(fillBrush);
        }

        /// <summary>
        /// Returns null when there is no brush or when Util.FGT(thickness, 0) does not hold;
        /// otherwise it returns the cached pen or builds and caches one, relying on the property
        /// callbacks to clear a stale cache.
        /// </summary>
        private Pen Get_MiddleHorLinePen()
        {
            Brush brushMidlleHorLineBrush = this.MiddleHorLineBrush;
            if (brushMidlleHorLineBrush == null)
            {
                return null;
            }

            double fThickness = this.MiddleHorLineThickness;
            if (!Util.FGT(fThickness, 0))
            {
                return null;
            }

            Pen pMidlleHorLinePen = this.MiddleHorLinePen;
            if (pMidlleHorLinePen == null)
            {
                pMidlleHorLinePen = new Pen();
                pMidlleHorLinePen.Brush = brushMidlleHorLineBrush;
                pMidlleHorLinePen.Thickness = fThickness;

                // Freezing a pen also freezes the brush it holds, so the pen is frozen only when
                // the brush already is.
                if (brushMidlleHorLineBrush.IsFrozen)
                {
                    pMidlleHorLinePen.Freeze();
                }
                this.MiddleHorLinePen = pMidlleHorLinePen;
            }

            return pMidlleHorLinePen;
        }

        /// <summary>
        /// Same lazy build and cache as Get_MiddleHorLinePen, using KeyFrameBorderBrush and
        /// KeyFrameBorderThickness.
        /// </summary>
        private Pen Get_KeyFrameBorderPen()
        {
            Brush brushBorder = this.KeyFrameBorderBrush;
            if (brushBorder == null)
            {
                return null;
            }

            double fBorderThickness = this.KeyFrameBorderThickness;
            if (!Util.FGT(fBorderThickness, 0))
            {
                return null;
            }

            Pen borderPen = this.KeyFrameBorderPen;
            if (borderPen == null)
            {
                borderPen = new Pen();
                borderPen.Brush = brushBorder;
                borderPen.Thickness = fBorderThickness;

                // Same freeze rule: the pen is frozen only when the brush is already frozen.
                if (brushBorder.IsFrozen)
                {
                    borderPen.Freeze();
                }
                this.KeyFrameBorderPen = borderPen;
            }

            return borderPen;
        }

        /// <summary>
        /// Built like Get_KeyFrameBorderPen but with the unsupported-frame brush; it shares
        /// KeyFrameBorderThickness, which is why a thickness change clears both caches.
        /// </summary>
        private Pen Get_NotSupportedKeyFrameBorderPen()
        {
            Brush brushNotSupportedBorder = this.NotSupported_KeyFrameBorderBrush;
            if (brushNotSupportedBorder == null)
            {
                return null;
            }

            double fBorderThickness = this.KeyFrameBorderThickness;
            if (!Util.FGT(fBorderThickness, 0))
            {
                return null;
            }

            Pen notSupportedBorderPen = this.NotSupported_KeyFrameBorderPen;
            if (notSupportedBorderPen == null)
            {
                notSupportedBorderPen = new Pen();
                notSupportedBorderPen.Brush = brushNotSupportedBorder;
                notSupportedBorderPen.Thickness = fBorderThickness;

                if (brushNotSupportedBorder.IsFrozen)
                {
                    notSupportedBorderPen.Freeze();
                }
                this.NotSupported_KeyFrameBorderPen = notSupportedBorderPen;
            }

            return notSupportedBorderPen;
        }


        #endregion Private Methods
    }
}
