/*
 * Draws a filled rectangle on a PropertyTrackControl from a view model's StartPosition to its
 * EndPosition, each taken as a fraction of the owner's width, at the same height as the key frame
 * fill diamonds. Like the key frame visual, it keeps only the owner and a start key frame index
 * and fetches the view model through GetPropChangingRectViewModel on each Draw. RenderOpen comes
 * first, so the visual is cleared on any early return.
 */
using System.Windows;
using System.Windows.Media;


namespace PeldeNor.wpfUI.Controls
{
    public class PropChangingRectVisual : DrawingVisual
    {
        #region Private Fields

        private PropertyTrackControl m_OwnerTrackControl = null;
        private int m_StartKeyFrameIndex = -1;

        #endregion //Private Fields

        public
        PropChangingRectVisual(PropertyTrackControl ownerTrackControl, int iStartKeyFrameIndex)
        {
            m_OwnerTrackControl = ownerTrackControl;
            m_StartKeyFrameIndex= iStartKeyFrameIndex;
        }

        public int
        StartKeyFrameIndex
        {
            get { return m_StartKeyFrameIndex; }
        }

        public ViewModels.AnimationPropChangingRect_ViewModel
        PropChangingRectViewModel
        {
            get
            {
                if (null == m_OwnerTrackControl)
                    return null;
                return m_OwnerTrackControl.GetPropChangingRectViewModel(m_StartKeyFrameIndex);
            }
        }

        public void
        Draw(Brush propChangingRectBrush)
        {
            using (DrawingContext dc = RenderOpen())
            {
                if (null == propChangingRectBrush)
                    return;

                if (null == m_OwnerTrackControl)
                    return;
                var renderSize = m_OwnerTrackControl.RenderSize;
                if (Pelvira.Util.FLE(renderSize.Width, 0.0))
                    return;
                if (Pelvira.Util.FLE(renderSize.Height, 0.0))
                    return;
                var propsrvVM = PropChangingRectViewModel;
                if (null == propsrvVM)
                    return;

                // The band height uses the same KeyFrameHeightRatio formula as the key frame fill,
                // so the bar and the diamonds line up vertically.
                double halfHeight = m_OwnerTrackControl.KeyFrameHeightRatio / 2.0 * renderSize.Height;

                var startPos = new Point(0.0, 0.0);
                startPos.Y = renderSize.Height / 2.0 - halfHeight;
                startPos.X = propsrvVM.StartPosition * renderSize.Width;

                var endPos = new Point(0.0, 0.0);
                endPos.Y = renderSize.Height / 2.0 + halfHeight;
                endPos.X = propsrvVM.EndPosition * renderSize.Width;

                // Example: an owner of 200 by 20, ratio 0.5 and positions 0.25 and 0.75 give
                // halfHeight 5 and a rectangle from (50, 5) to (150, 15); a Rect built from two
                // points takes their minimum and maximum, so an end before the start still yields
                // a valid rectangle.
                Rect sizeRect = new Rect(startPos, endPos);

                dc.DrawRectangle(propChangingRectBrush, null, sizeRect);
            }
        }
    }
}
