using System.Collections.Generic;
using System.Collections;
using Teigha.Runtime;
using Teigha.Colors;
using Teigha.Geometry;

namespace HostMgd.Native
{
    /// <summary>
    /// Base of slide entities. Color starts with ColorMethod.None and index 0, and grid starts
    /// false.
    /// </summary>
    public class vEntity
    {
        public Color color;
        public bool grid;
        public vEntity()
        {
            this.grid = false;
            this.color = Color.FromColorIndex(Teigha.Colors.ColorMethod.None, 0);
        }

        public Color Color
        {
            get
            {
                return color;
            }
        }
        public bool Grid
        {
            get
            {
                return grid;
            }
        }
    }
    /// <summary>
    /// A simple line, defined by 2 points.
    /// </summary>
    public class vLine:vEntity
    {
        internal Point2d start, end;
        /// <summary>
        /// The coordinates of the start point.
        /// </summary>
        public Point2d Start
        {
            get
            {
                return start;
            }
        }

        /// <summary>
        /// The coordinates of the end point.
        /// </summary>
        public Point2d End
        {
            get
            {
                return end;
            }
        }
    }    
    /// <summary>
    /// A region defined as an ordered set of points.
    /// </summary>
    public class vRegion : vEntity, IEnumerable<Point2d>
    {
        /// <summary>
        /// The list of points. Count returns the separate count field, not vertices.Count, so the
        /// two must be kept in step.
        /// </summary>
        internal List<Point2d> vertices;
        internal int count;

        /// <summary>
        /// The number of points in the region.
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
        }

        public virtual IEnumerator<Point2d> GetEnumerator()
        {
            // The cast is an explicit conversion to the generic interface, which the list
            // enumerator already implements.
            return vertices.GetEnumerator();
        }

        internal virtual IEnumerator IEnumerableGetEnumerator()
        {
            return GetEnumerator();
        }
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.IEnumerableGetEnumerator();
        }

        #endregion
    }
}
