/*
 * Holds the rectangle and the two endpoints of an arrow line shown on a virtual canvas.
 * CreateVisual builds the ArrowLine, SetNewPoints only stores the points, and Redraw passes them
 * to that visual while it exists. SetNewBound replaces the rectangle at origin (0,0) and raises
 * BoundChanged; new points raise nothing, so callers must call Redraw.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Pelvira.Wpf.Controls.McGanttChart;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls.McGanttChart
{
	class ArrowLineViewModel : IMcVirtualCanvasChild
	{
		/// <summary>
		/// Starts with an empty handler so it can be raised without a null check.
		/// </summary>
		public event EventHandler BoundChanged = (a, b) => { };

		public Rect Bound { get; private set; }
		public UIElement Visual { get; private set; }
		public bool OnlyRedraw { get; private set; }
		public Point StartPoint { get; private set; }
		public Point EndPoint { get; private set; }

		public ArrowLineViewModel(double width, double height)
		{
			Bound = new Rect(new Point(0, 0), new Point(width, height));
			OnlyRedraw = false;
		}

		private void OnRaiseBoundChanged()
		{
			BoundChanged(this, new EventArgs());
		}

		public UIElement CreateVisual(McVirtualCanvas parent)
		{
			this.Visual = new ArrowLine();
			return this.Visual;
		}

		public void Redraw()
		{
			var av = Visual as ArrowLine;
			if (av != null)
			{
				av.Redraw(StartPoint, EndPoint);
			}
		}

		public void SetNewBound(double width, double height)
		{
			Bound = new Rect(new Size(width, height));
			OnRaiseBoundChanged();
		}

		public void SetNewPoints(Point startPoint, Point endPoint)
		{
			StartPoint = startPoint;
			EndPoint = endPoint;
		}

		public void DisposeVisual()
		{
			Visual = null;
		}
	}
}
