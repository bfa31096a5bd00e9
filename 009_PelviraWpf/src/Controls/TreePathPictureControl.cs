/*
 * Draws one cell of a tree's connecting lines. The TreePathLine value picks a shape built from a
 * vertical line through the horizontal centre and a branch from the centre to the right edge, each
 * drawn with either a main or a secondary brush. The line width is one device-independent unit
 * passed through Render.SnapToDevicePixels. Pens are cached per brush and thickness. Nothing is
 * drawn for eNone or when either brush is missing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Pelvira.Wpf.Controls.Core.Converters;

namespace Pelvira.Wpf.Controls
{
    #region class TreePathPictureControl 

    /// <summary>
    /// Интерфейс к рисованию линий пути дерева.
    /// </summary>
    public class TreePathPictureControl : FrameworkElement
    {
        #region Enums

        /// <summary>
        /// Each suffix names the brush used, M for the main one and S for the secondary; the mixed
        /// SM and MS values are described at their cases in OnRender.
        /// </summary>
        public enum eTreePathLine
        {
            eNone,
            eFullVertical_M,
            eFullVertical_S,
            eHalfVertical_HalfHorizontal_M,
            eHalfVertical_HalfHorizontal_S,
            eFullVertical_HalfHorizontal_M,
            eFullVertical_HalfHorizontal_SM,
            eFullVertical_HalfHorizontal_MS,
        }

        #endregion

        /// <summary>
        /// Default eNone draws nothing; OnRender reads this element's own value.
        /// </summary>
        public static readonly DependencyProperty TreePathLineProperty = DependencyProperty.RegisterAttached("TreePathLine", typeof(eTreePathLine),
                                                                                                              typeof(TreePathPictureControl),
                                                                                                              new FrameworkPropertyMetadata(eTreePathLine.eNone, FrameworkPropertyMetadataOptions.AffectsRender));        
        private static double sLINE_THICKNESS_LOGICAL_UNITS = 1;
        /// <summary>
        /// Keyed by brush, then by thickness. It is static and nothing here removes entries, so it
        /// is shared by every instance and grows with each distinct brush.
        /// </summary>
        private static Dictionary<Brush, Dictionary<double, Pen>> sLinePensDictionary = new Dictionary<Brush, Dictionary<double, Pen>>();

        public TreePathPictureControl()
        {
        }

        public eTreePathLine TreePathLine
        {
            set { SetValue(TreePathLineProperty, value); }
            get { return (eTreePathLine)GetValue(TreePathLineProperty); }
        }

        /// <summary>
        /// Brush keys compare by reference, so two brush objects of the same colour get separate
        /// pens. A new pen is frozen when possible, which makes it read-only and shareable across
        /// the instances that reuse it.
        /// </summary>
        private Pen GetPen(Brush brush, double thickness)
        {
            if (brush == null)
            {
                return null;
            }

            Pen retVal = null;

            if (sLinePensDictionary.ContainsKey(brush) && sLinePensDictionary[brush].ContainsKey(thickness))
            {
                retVal = sLinePensDictionary[brush][thickness];
            }

            if (retVal != null)
            {
                return retVal;
            }

            retVal = new Pen(brush, thickness);
            if (retVal.CanFreeze)
            {
                retVal.Freeze();
            }

            if (!sLinePensDictionary.ContainsKey(brush)) 
            {
                sLinePensDictionary[brush] = new Dictionary<double, Pen>();
            }

            sLinePensDictionary[brush][thickness] = retVal;

            return retVal;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (drawingContext == null)
            {
                return;
            }

            Size renderSize = RenderSize;

            // Отрисовка линии в нулевых координатах приводит к ошибкам
            if (Util.FLE(renderSize.Width, 0) || Util.FLE(renderSize.Height, 0))
            {
                return;
            }

            if (TreePathLine == eTreePathLine.eNone)
            {
                return;
            }

            double line_thickness = Render.SnapToDevicePixels(sLINE_THICKNESS_LOGICAL_UNITS);
            double rightX = renderSize.Width;
            double bottomY = renderSize.Height;
            // Example: a 20 by 16 cell puts the vertical line at x = 10 and the horizontal line at
            // y = 8, running right to x = 20.
            double middleX = renderSize.Width / 2.0;
            double middleY = renderSize.Height / 2.0;

            // Guidelines at the edges, the centre lines and both sides of each line let WPF snap
            // those coordinates to device pixels. Thin lines then render sharp instead of spread
            // across two pixels.
            GuidelineSet gSet = new GuidelineSet();
            gSet.GuidelinesX.Add(0);
            gSet.GuidelinesX.Add(middleX);            
            gSet.GuidelinesX.Add(middleX - line_thickness / 2.0);
            gSet.GuidelinesX.Add(middleX + line_thickness / 2.0);            
            gSet.GuidelinesX.Add(rightX);

            gSet.GuidelinesY.Add(0);
            gSet.GuidelinesY.Add(middleY);
            gSet.GuidelinesY.Add(middleY - line_thickness / 2.0);
            gSet.GuidelinesY.Add(middleY + line_thickness / 2.0);            
            gSet.GuidelinesY.Add(bottomY);
            
            drawingContext.PushGuidelineSet(gSet);

            // Both brushes are read from this element through TreePathItemsControl's properties;
            // if either value is not a Brush, nothing is drawn.
            object lineMainBrush = GetValue(TreePathItemsControl.LineMainBrushProperty);
            if (!(lineMainBrush is Brush))
            {
                return;
            }

            object lineSecondaryBrush = GetValue(TreePathItemsControl.LineSecondaryBrushProperty);
            if (!(lineSecondaryBrush is Brush))
            {
                return;
            }

            Pen mainPen = GetPen((Brush)lineMainBrush, line_thickness);
            Pen secondaryPen = GetPen((Brush)lineSecondaryBrush, line_thickness);
            if ((mainPen == null) || (secondaryPen==null))
            {
                return;
            }

            switch (TreePathLine)
            {
                // Reached for values outside the listed cases; eNone has already returned above.
                default:
                    return;

                // Vertical line from the top edge to the bottom edge in the main brush.
                case eTreePathLine.eFullVertical_M:
                {
                    Point p1 = new Point(middleX, 0);
                    Point p2 = new Point(middleX, bottomY);
                    drawingContext.DrawLine(mainPen, p1, p2);

                    break;
                }
                case eTreePathLine.eFullVertical_S:
                {
                    Point p1 = new Point(middleX, 0);
                    Point p2 = new Point(middleX, bottomY);
                    drawingContext.DrawLine(secondaryPen, p1, p2);

                    break;
                }

                // Upper half of the vertical joined to the right branch, an L-shaped corner, in
                // the main brush; the next case draws the same shape in the secondary brush.
                case eTreePathLine.eHalfVertical_HalfHorizontal_M:
                {
                    Point p1 = new Point(middleX, 0);
                    Point p2 = new Point(middleX, middleY);          
                    drawingContext.DrawLine(mainPen, p1, p2);
                    
                    p1 = new Point(middleX, middleY);          
                    p2 = new Point(rightX, middleY);                    
                    drawingContext.DrawLine(mainPen, p1, p2);

                    break;
                }
                case eTreePathLine.eHalfVertical_HalfHorizontal_S:
                {
                    Point p1 = new Point(middleX, 0);
                    Point p2 = new Point(middleX, middleY);
                    drawingContext.DrawLine(secondaryPen, p1, p2);

                    p1 = new Point(middleX, middleY);
                    p2 = new Point(rightX, middleY);                    
                    drawingContext.DrawLine(secondaryPen, p1, p2);

                    break;    
                }

                // Full vertical with a branch to the right, both in the main brush.
                case eTreePathLine.eFullVertical_HalfHorizontal_M:
                {
                    Point p1 = new Point(middleX, 0);
                    Point p2 = new Point(middleX, bottomY);
                    drawingContext.DrawLine(mainPen, p1, p2);

                    p1 = new Point(middleX, middleY);          
                    p2 = new Point(rightX, middleY);                    
                    drawingContext.DrawLine(mainPen, p1, p2);

                    break;
                }
                // Branch in the main brush, full vertical in the secondary brush.
                case eTreePathLine.eFullVertical_HalfHorizontal_SM:
                {
                    Point p1 = new Point(middleX, middleY); 
                    Point p2 = new Point(rightX, middleY);                    
                    drawingContext.DrawLine(mainPen, p1, p2);
                    
                    p1 = new Point(middleX, 0);
                    p2 = new Point(middleX, bottomY);
                    drawingContext.DrawLine(secondaryPen, p1, p2);    

                    break;
                }
                // Lower half of the vertical in the main brush; upper half and branch in the
                // secondary brush.
                case eTreePathLine.eFullVertical_HalfHorizontal_MS:
                {
                    Point p1 = new Point(middleX, middleY);          
                    Point p2 = new Point(middleX, bottomY);                    
                    drawingContext.DrawLine(mainPen, p1, p2);

                    p1 = new Point(middleX, 0);
                    p2 = new Point(middleX, middleY);
                    drawingContext.DrawLine(secondaryPen, p1, p2);

                    p1 = new Point(middleX, middleY);
                    p2 = new Point(rightX, middleY);
                    drawingContext.DrawLine(secondaryPen, p1, p2);                    

                    break;
                }

            }
        }
    }

    #endregion
}
