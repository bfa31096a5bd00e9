/*
 * Draws one key frame of a PropertyTrackControl as a diamond centred vertically, placed across the
 * owner's width by the key frame view model's KeyFramePosition as a fraction. The visual keeps
 * only its owner and an index, and each Draw call asks the owner for the current view model
 * through GetKeyFrameViewModel, so the drawing reflects the owner's data and size at call time.
 * Nothing here redraws by itself, so Draw has to be called again after the owner resizes or the
 * data changes.
 */
using System.Windows;
using System.Windows.Media;

namespace PeldeNor.wpfUI.Controls
{
    public class KeyFrameVisual : DrawingVisual
    {
        #region Private Fields

        private PropertyTrackControl m_OwnerTrackControl = null;
        /// <summary>
        /// Index into the owner's key frames, passed unchanged to GetKeyFrameViewModel on every
        /// lookup.
        /// </summary>
        private int m_KeyFrameIndex = -1;

        #endregion //Private Fields

        public
        KeyFrameVisual( PropertyTrackControl ownerTrackControl, int iKeyFrameIndex)
        {
            m_OwnerTrackControl = ownerTrackControl;
            m_KeyFrameIndex = iKeyFrameIndex;
        }

        public int
        KeyFrameIndex
        {
            get { return m_KeyFrameIndex; }
        }

        public ViewModels.AnimationKeyFrame_ViewModel
        KeyFrameViewModel
        {
            get
            {
                if (null == m_OwnerTrackControl)
                    return null;
                return m_OwnerTrackControl.GetKeyFrameViewModel(m_KeyFrameIndex);
            }
        }

        public void
        Draw(Pen keyFrameBorderPen, Brush keyFrameFillBrush)
        {
            // RenderOpen is called before any check, so each early return below closes an empty
            // context and clears whatever the visual drew before.
            using (DrawingContext dc = RenderOpen())
            {
                if( (null == keyFrameBorderPen) && (null == keyFrameFillBrush) )
                    return;
                if (null == m_OwnerTrackControl)
                    return;
                var renderSize = m_OwnerTrackControl.RenderSize;
                if (Pelvira.Util.FLE(renderSize.Width, 0.0))
                    return;
                if (Pelvira.Util.FLE(renderSize.Height, 0.0))
                    return;
                var keyfVM = KeyFrameViewModel;
                if (null == keyfVM)
                    return;

                var keyFrameCenter = new Point(0.0, 0.0);
                keyFrameCenter.Y = renderSize.Height / 2.0;
                // Example: an owner of 200 by 20 with KeyFramePosition 0.25 gives a centre of (50,
                // 10).
                keyFrameCenter.X = keyfVM.KeyFramePosition * renderSize.Width;

                //рисуем ромб
                //     -*-   
                //    -* *-  
                //     -*-   

                double quart = renderSize.Height / 2.0;


                //это прозрачный ромб на всю высоту
                {
                    // Each corner starts as a copy of the Point struct keyFrameCenter, so shifting
                    // p1 to p4 leaves the centre unchanged; with the centre above and quart 10 the
                    // corners are (50, 0), (40, 10), (50, 20), (60, 10). In WPF a Transparent fill
                    // is hit-testable and a null fill is not, so this diamond without an outline
                    // gives the key frame a hit area the full height of the track.
                    var ph = new PathFigure();
                    var p1 = keyFrameCenter;
                    p1.Y -= quart;
                    ph.StartPoint = p1;
                    var p2 = keyFrameCenter;
                    p2.X -= quart;
                    ph.Segments.Add(new LineSegment(p2, true));
                    var p3 = keyFrameCenter;
                    p3.Y += quart;
                    ph.Segments.Add(new LineSegment(p3, true));
                    var p4 = keyFrameCenter;
                    p4.X += quart;
                    ph.Segments.Add(new LineSegment(p4, true));
                    ph.IsClosed = true;

                    var pg = new PathGeometry();
                    pg.Figures.Add(ph);

                    dc.DrawGeometry(Brushes.Transparent, null, pg);
                }

                //это ромб для заливки
                {
                    // KeyFrameHeightRatio scales the visible diamond; a ratio of 0.5 on height 20
                    // gives halfHeight 5 and corners (50, 5), (45, 10), (50, 15), (55, 10).
                    double halfHeight = m_OwnerTrackControl.KeyFrameHeightRatio / 2.0 * renderSize.Height;

                    var ph = new PathFigure();
                    var p1 = keyFrameCenter;
                    p1.Y -= halfHeight;
                    ph.StartPoint = p1;
                    var p2 = keyFrameCenter;
                    p2.X -= halfHeight;
                    ph.Segments.Add(new LineSegment(p2, true));
                    var p3 = keyFrameCenter;
                    p3.Y += halfHeight;
                    ph.Segments.Add(new LineSegment(p3, true));
                    var p4 = keyFrameCenter;
                    p4.X += halfHeight;
                    ph.Segments.Add(new LineSegment(p4, true));
                    ph.IsClosed = true;

                    var pg = new PathGeometry();
                    pg.Figures.Add(ph);

                    dc.DrawGeometry(keyFrameFillBrush, keyFrameBorderPen, pg);
                }
            }
        }
    }
}
