/*
 * Places a dependency arrow between two chart points on a virtual canvas. The global points give a
 * bounding rectangle, and both points are re-expressed relative to its top-left corner so
 * DependenceView draws inside its own area. CreateVisual and Redraw hand the view these local
 * points, and Redraw also moves the view to the rectangle's corner. A move shows only after
 * SetNewGlobalPoints and then Redraw.
 */
using System.Windows;
using System.Windows.Controls;
using System;

namespace Pelvira.Wpf.Controls.McGanttChart
{
	public class DependenceViewModel : IMcVirtualCanvasChild
	{
		#region Properties

		public UIElement Visual { get; private set; }
		public Rect Bound { get; private set; }
		public bool OnlyRedraw { get; set; }

		public Point GlobalStartPoint { get; private set; }
		public Point GlobalEndPoint { get; private set; }
		public Point LocalStartPoint { get; private set; }
		public Point LocalFinishPoint { get; private set; }

		public Dependence Dependence { get; private set; }

		#endregion

		#region Constructor

		public DependenceViewModel(Dependence dependence, Point start, Point end)
		{
			Dependence = dependence;
			CalcBound(start, end);

			SetNewGlobalPoints(start, end);
		}
		#endregion

		#region CreateVisual

		public UIElement CreateVisual(McVirtualCanvas parent)
		{
			var dependenceView = new DependenceView();
			dependenceView.Dependence = Dependence;
			dependenceView.SetPoint(LocalStartPoint, LocalFinishPoint);

			Visual = dependenceView;

			return Visual;
		}

		#endregion

		#region Redraw

		public void Redraw()
		{
			var av = Visual as DependenceView;
			if (av != null)
			{
				// The view sits at the bound's corner, so its local points land back on the global
				// ones.
				Canvas.SetLeft(Visual, Bound.X);
				Canvas.SetTop(Visual, Bound.Y);
				av.SetPoint(LocalStartPoint, LocalFinishPoint);
			}
		}

		#endregion

		#region DisposeVisual

		public void DisposeVisual()
		{
			Visual = null;
		}

		#endregion

		#region SetNewPoints

		public void SetNewGlobalPoints(Point newGlobalStartPoint, Point newGlobalEndPoint)
		{
			GlobalStartPoint = newGlobalStartPoint;
			GlobalEndPoint = newGlobalEndPoint;
			CalcBound(newGlobalStartPoint, newGlobalEndPoint);
			// Must follow CalcBound, because the local points are measured from the new Bound.
			CalcLocalPoints(newGlobalStartPoint, newGlobalEndPoint, Bound);
		}

		#endregion
		#region BubbleEvents

		public event EventHandler BoundChanged;


		private void OnRaiseBoundChanged()
		{
			if (BoundChanged != null)
			{
				BoundChanged(this, new EventArgs());
			}
		}

		#endregion
		#region CalcLocalPoints

		/// <summary>
		/// The rectangle is widened past the end point so the arrowhead stays inside: by the full
		/// arrow width when the end is right of and below the start, by half of it otherwise. Equal
		/// X values take the left-hand branches. Example with arrow width w: start (10,20) and end
		/// (50,60) give a rectangle from (10,20) to (50+w,60).
		/// </summary>
		void CalcBound(Point start, Point end)
		{
			Rect newBounds;

			if (start.X < end.X)
				if (start.Y < end.Y)
					newBounds = new Rect(start, new Point(end.X + DependenceView.DefaultArrowWidth, end.Y)); // 1 четверть
				else
					newBounds = new Rect(new Point(start.X, end.Y), new Point(end.X + DependenceView.DefaultArrowWidth / 2, start.Y)); // 2 четверть
			else
				if (start.Y < end.Y)
					newBounds = new Rect(new Point(end.X - DependenceView.DefaultArrowWidth / 2, start.Y), new Point(start.X, end.Y));  // 4 четверть
				else
					newBounds = new Rect(new Point(end.X - DependenceView.DefaultArrowWidth / 2, end.Y), start);  // 3 четверть

			Bound = newBounds;
		}

		/// <summary>
		/// Subtracting the bound's corner maps global points into the view's space; with the bound
		/// at (10,20), start (10,20) becomes (0,0).
		/// </summary>
		void CalcLocalPoints(Point start, Point end, Rect bound)
		{
			LocalStartPoint = new Point(start.X - bound.Left, start.Y - bound.Top);
			LocalFinishPoint = new Point(end.X - bound.Left, end.Y - bound.Top);
		}

		#endregion
	}
}
