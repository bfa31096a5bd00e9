using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.Extensions
{
    /// <summary>
    /// Extends visual components.
    /// </summary>
    public static class VisualExtensions
    {
        #region VisualExtensions Members
        /// <summary>
        /// Get control's position relative to it's parent.
        /// </summary>
        /// <param name="element">Element to retrieve element.</param>
        /// <returns>Element's offset in it's parent. For unknown unknown element returns
        /// <b>(0, 0)</b>.</returns>
        public static Point GetLocation(this Visual element)
        {
            if (element == null)
                return new Point();

            // Position is measured against the direct visual parent only. Without a parent the
            // result is (0, 0).
            var parent = VisualTreeHelper.GetParent(element) as Visual;
            if (parent == null)
                return new Point(0, 0);

            // A transform that cannot be computed, for example between unrelated visuals, gives
            // (0, 0) instead of an exception.
            try
            {
                var trans = element.TransformToAncestor(parent);
                // Transforming the origin (0, 0) gives the element's top-left corner in the other
                // coordinate space.
                var point = new Point();
                return trans.Transform(point);
            }
            catch { return new Point(0, 0); }
        }

        /// <summary>
        /// Get control's position relative to it's ancestor.
        /// </summary>
        /// <param name="element">Element to retrieve element.</param>
        /// <param name="ancestor">The ancestor to calculate location. Must be a parent of <b>element</b>.</param>
        /// <returns>Element's offset in it's ancestor. For unknown unknown element returns
        /// <b>(0, 0)</b>.</returns>
        public static Point GetLocationInAncestor(this Visual element, Visual ancestor)
        {
            if (element == null || ancestor == null)
                return new Point();

            try
            {
                var trans = element.TransformToAncestor(ancestor);
                var point = new Point();
                return trans.Transform(point);
            }
            catch { return new Point(0, 0); }
        }

        /// <summary>
        /// Get control's position relative to it's descendant.
        /// </summary>
        /// <param name="element">Element to retrieve element.</param>
        /// <param name="descendant">The descendant to calculate location. Must be a child of <b>element</b>.</param>
        /// <returns>Element's offset in it's descendant. For unknown unknown element returns
        /// <b>(0, 0)</b>.</returns>
        public static Point GetLocationInDescendant(this Visual element, Visual descendant)
        {
            if (element == null || descendant == null)
                return new Point();

            try
            {
                var trans = element.TransformToDescendant(descendant);
                var point = new Point();
                return trans.Transform(point);
            }
            catch { return new Point(0, 0); }
        }

        /// <summary>
        /// Get control's position relative to <paramref name="visual"/>.
        /// </summary>
        /// <param name="element">Element to retrieve position.</param>
        /// <param name="visual">The visual to calculate location in.</param>
        /// <returns>Element's offset in <paramref name="visual"/>. For unknown unknown element returns
        /// <b>(0, 0)</b>.</returns>
        public static Point GetLocationInVisual(this Visual element, Visual visual)
        {
            if (element == null || visual == null)
                return new Point();

            try
            {
                var trans = element.TransformToVisual(visual);
                var point = new Point();
                return trans.Transform(point);
            }
            catch { return new Point(0, 0); }
        }

        /// <summary>
        /// Get control's position relative to root visual.
        /// </summary>
        /// <param name="element">Element to retrieve element.</param>
        /// <returns>Element's offset in root element. For unknown unknown element returns
        /// <b>(0, 0)</b>.</returns>
        public static Point GetLocationInRootVisual(this Visual element)
        {
            if (element == null)
                return new Point();

            // The root of the presentation source is preferred. If the element is not connected to
            // one, the walk goes up the visual parents to the topmost one.
            Visual absRoot = null;
            var pSource = PresentationSource.FromVisual(element);
            if (pSource != null)
                absRoot = pSource.RootVisual;
            else
            {
                DependencyObject ancestor = element;
                for (;;)
                {
                    DependencyObject nextAncestor = VisualTreeHelper.GetParent(ancestor);
                    if (nextAncestor == null) break;
                    ancestor = nextAncestor;
                }
                absRoot = ancestor as Visual;
            }

            return absRoot != null ? element.GetLocationInVisual(absRoot) : new Point();
        }
        #endregion
    }
}
