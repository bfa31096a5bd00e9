/*
 * Draws DCL image content onto a WPF Canvas. image_tile holds the drawing methods, and each of
 * them adds shapes to m_canvas, so a subclass must set m_canvas before any drawing call. image
 * uses the Canvas from the "image" template directly. image_button uses the Canvas inside the
 * Button from the "image_button" template. FillImage and VectorImage draw a filled rectangle or a
 * line in a converted color index, SlideImage scales a slide's vectors into a given box, and
 * image_button turns key and mouse input into accept or image action calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Teigha.Geometry;

namespace HostMgd.DCL
{
    public class image_tile : tile, IImageTile
    {
        public static System.Windows.DependencyProperty colorProperty =
        System.Windows.DependencyProperty.Register("color", typeof(string), typeof(image_tile),
            new System.Windows.UIPropertyMetadata("0"));

        public string color
        {
            get { return (string)GetValue(colorProperty); }
            set { SetValue(colorProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty aspect_ratioProperty =
            System.Windows.DependencyProperty.Register("aspect_ratio", typeof(double), typeof(image_tile),
                new System.Windows.UIPropertyMetadata(1.0));

        public double aspect_ratio
        {
            get { return (double)GetValue(aspect_ratioProperty); }
            set { SetValue(aspect_ratioProperty, value); }
        }

        /// <summary>
        /// Target of every drawing call; it is null until a subclass constructor assigns it, so
        /// drawing earlier throws a NullReferenceException.
        /// </summary>
        protected Canvas m_canvas;


        /// <summary>
        /// Adds a filled rectangle with its top-left corner at (x1, y1); clr is cast to short for
        /// ConvertLib.AcColorToColor. Each call adds a new child and nothing here removes earlier
        /// shapes, so repeated calls layer on top of each other.
        /// </summary>
        public void FillImage(int x1, int y1,
            int width, int height,
                int clr)
        {
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = ConvertLib.AcColorToColor((short)clr, false);
            Rectangle rect = new Rectangle()
            {
                Width = width,
                Height = height,
                Fill = brush
            };
            Canvas.SetTop(rect, y1); Canvas.SetLeft(rect, x1);
            m_canvas.Children.Add(rect);
        }

        /// <summary>
        /// Adds a line from (x1, y1) to (x2, y2) in canvas coordinates; aliased edge mode draws it
        /// without anti-aliasing across pixels.
        /// </summary>
        public void VectorImage(int x1, int y1,
             int x2, int y2,
                int clr)
        {
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = ConvertLib.AcColorToColor((short)clr, false);
            Line line = new Line()
            {
                Stroke = brush,
                X1 = x1,
                X2 = x2,
                Y1 = y1,
                Y2 = y2
            };
            RenderOptions.SetEdgeMode(line, EdgeMode.Aliased);
            m_canvas.Children.Add(line);
        }


        /// <summary>
        /// Loads the named slide through vSlide and redraws its non-grid lines and regions inside
        /// the box whose top-left is (x1, y1), keeping the slide's proportions; entity types other
        /// than vLine and vRegion are not drawn.
        /// </summary>
        public void SlideImage(int x1, int y1,
          int width, int height, string slide_name)
        {
            HostMgd.Native.vSlide slide = new HostMgd.Native.vSlide(slide_name);
            double s, t;
            // Aratio is divided by 10.0E+06 to get the ratio compared with the box's own
            // width/height ratio; slide_sratio relates the slide's raw width/height to that ratio.
            double slide_aratio = slide.Aratio / 10.0E+06;
            double slide_sratio = slide.Width / (double)slide.Height / slide_aratio;
            double image_s = width / (double)height;
            // If the box is at least as wide for its height as the slide, the height fits and the
            // width follows; otherwise the width fits. Example: Aratio 15000000 gives 1.5, a 1500
            // by 1000 slide gives slide_sratio 1.0, and a 300 by 100 box gives image_s 3.0, so t =
            // 100 / 1000 = 0.1 and s = 0.1, drawing the slide 150 wide and 100 tall.
            if (slide_aratio <= image_s)
            {
                t = height / (double)slide.Height;
                s = t / slide_sratio;
            }
            else
            {
                s = width / (double)slide.Width;
                t = s * slide_sratio;
            }
            // Maps slide point (0,0) to the box's bottom-left corner, (x1, y1 + height), scaling X
            // by s and Y by -t so the slide's upward Y runs down the canvas.
            Matrix2d mat = Matrix2d.AlignCoordinateSystem(
                new Point2d(0.0, 0.0),
                    new Vector2d(1.0, 0.0),
                    new Vector2d(0.0, 1.0),
                new Point2d(x1, y1 + height),
                    new Vector2d(s, 0.0),
                    new Vector2d(0.0, -t));
            foreach (HostMgd.Native.vEntity slide_ent in slide)
            {
                // Entities with Grid set are skipped entirely.
                if (slide_ent.Grid == false)
                {
                    SolidColorBrush brush = new SolidColorBrush();
                    brush.Color = ConvertLib.AcColorToColor(slide_ent.Color.ColorIndex, false);
                    if (slide_ent is HostMgd.Native.vLine)
                    {
                        HostMgd.Native.vLine slide_line = slide_ent as HostMgd.Native.vLine;
                        Point2d s_pt1 = new Point2d(slide_line.Start.X, slide_line.Start.Y);
                        Point2d p_pt1 = s_pt1.TransformBy(mat);
                        Point2d s_pt2 = new Point2d(slide_line.End.X, slide_line.End.Y);
                        Point2d p_pt2 = s_pt2.TransformBy(mat);
                        Line line = new Line()
                        {
                            Stroke = brush,
                            X1 = p_pt1.X,
                            X2 = p_pt2.X,
                            Y1 = p_pt1.Y,
                            Y2 = p_pt2.Y
                        };
                        RenderOptions.SetEdgeMode(line, EdgeMode.Aliased);
                        m_canvas.Children.Add(line);
                    }
                    if (slide_ent is HostMgd.Native.vRegion)
                    {
                        HostMgd.Native.vRegion slide_poly = slide_ent as HostMgd.Native.vRegion;
                        Polyline poly = new Polyline()
                        {
                            Fill = brush,
                            Stroke = brush,
                        };
                        PointCollection pc = new PointCollection();
                        foreach (Point2d slide_pt in slide_poly)
                        {
                            Point2d s_pt = slide_pt.TransformBy(mat);
                            pc.Add(new Point(s_pt.X, s_pt.Y));
                        }
                        // For a three-point region the points are rotated so the longest side
                        // becomes the closing segment from the last point back to the first, which
                        // a WPF Polyline fills but does not stroke; regions with any other point
                        // count are drawn as given.
                        if (pc.Count == 3)
                        {
                            double len13 = (pc[1] - pc[0]).LengthSquared;
                            double len32 = (pc[2] - pc[1]).LengthSquared;
                            double len21 = (pc[0] - pc[2]).LengthSquared;
                            // len21 is the closing side; if it is already the longest, or tied for
                            // longest, the order is kept. Example: (0,0), (10,0), (0,1) give 100,
                            // 101 and 1, so the first branch reorders to (0,1), (0,0), (10,0) and
                            // the 101 side closes the shape.
                            if (len21 < Math.Max(len13, len32))
                            {
                                if (len13 < Math.Max(len21, len32))
                                {
                                    // Moves the last point to the front, giving order 2, 0, 1, so
                                    // side 1-2 becomes the closing side.
                                    pc.Insert(0, pc[2]);
                                    pc.RemoveAt(3);
                                }
                                else
                                {
                                    // Moves the first point to the end, giving order 1, 2, 0, so
                                    // side 0-1 becomes the closing side.
                                    pc.Add(pc[0]);
                                    pc.RemoveAt(0);
                                }
                            }
                        }
                        poly.Points = pc;
                        RenderOptions.SetEdgeMode(poly, EdgeMode.Aliased);
                        m_canvas.Children.Add(poly);
                    }
                }
            }
        }


    }

    public class image : image_tile
    {
        public image()
        {
            // The template's Canvas serves both as this tile's content and as its drawing surface.
            Content = Templates.CreateFromTemplate<Canvas>("image");
            m_canvas = Content as Canvas;
        }
    }

    public class image_button : image_tile
    {
        public static readonly System.Windows.DependencyProperty allow_acceptProperty =
        System.Windows.DependencyProperty.Register("allow_accept", typeof(bool), typeof(image_button),
            new System.Windows.UIPropertyMetadata(false));

        public bool allow_accept
        {
            get { return (bool)GetValue(allow_acceptProperty); }
            set { SetValue(allow_acceptProperty, value); }
        }

        /// <summary>
        /// Key and mouse handlers are attached to the Button's preview (tunneling) events, so they
        /// run ahead of the Button's own bubbling input handling.
        /// </summary>
        public image_button()
        {
            Content = Templates.CreateFromTemplate<Button>("image_button");
            (Content as System.Windows.Controls.Button).PreviewKeyDown +=
                new KeyEventHandler(OnPreviewKeyDown);
            (Content as System.Windows.Controls.Button).PreviewMouseDown +=
                new System.Windows.Input.MouseButtonEventHandler(OnPreviewMouseDown);
            Button button = Content as Button;
            m_canvas = button.Content as Canvas;
        }

        /// <summary>
        /// Enter accepts the dialog only when allow_accept is set; any other key, or Enter without
        /// allow_accept, is left to normal handling.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && allow_accept)
            {           // ENTER
                bUserChanging = true;
                Dialogs.FireAcceptTile();
            }
        }

        /// <summary>
        /// Every mouse press marks the change as user-made. A double or later click accepts only
        /// when allow_accept is set. A single click passes the pointer position, measured relative
        /// to this tile, to fireActionImageTile.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            bUserChanging = true;
            if (e.ClickCount > 1)
            {
                if (allow_accept)
                {
                    Dialogs.FireAcceptTile();
                }
            }
            else
            {
                Point point = Mouse.GetPosition(this);
                fireActionImageTile(point);
            }
        }
    }

}
