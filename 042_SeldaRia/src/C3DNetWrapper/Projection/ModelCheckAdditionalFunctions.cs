/*
 * Models 2D projections as shapes that answer point-containment tests. A point, a line segment and
 * a triangle each extend the previous shape by one more vertex. Every shape carries an integer id
 * fixed at construction. The tests go through the Methods helpers and the Util.FGT, FLT and FEQ
 * comparisons rather than raw floating-point operators.
 */
namespace SeldaRia.C3DNetWrapper.Projection
{
    /// <summary>
    /// Base shape with a read-only id; each subclass supplies its own ContainsPoint.
    /// </summary>
    public abstract class Proj
    {
        private int m_id;

        public int Id
        {
            get
            {
                return m_id;
            }
        }

        public Proj(int id)
        {
            m_id = id;
        }

        public abstract bool ContainsPoint(double x, double y);
    }

    internal class ProjPoint : Proj
    {
        private BelneNor.MbCartPoint m_a;

        public BelneNor.MbCartPoint A
        {
            get
            {
                return m_a;
            }
        }

        public ProjPoint(int id, BelneNor.MbCartPoint a) : base(id)
        {
            m_a = a;
        }

        /// <summary>
        /// Wraps the query coordinates as a point and delegates the comparison to
        /// Methods.IsMbCartPointsEqual.
        /// </summary>
        public override bool ContainsPoint(double x, double y)
        {
            return Methods.IsMbCartPointsEqual(new BelneNor.MbCartPoint(x, y), A);
        }
    }

    internal class ProjLine : ProjPoint
    {
        private BelneNor.MbCartPoint m_b;

        public BelneNor.MbCartPoint B
        {
            get
            {
                return m_b;
            }
        }

        public ProjLine(int id, BelneNor.MbCartPoint a, BelneNor.MbCartPoint b) : base(id, a)
        {
            m_b = b;
        }

        public override bool ContainsPoint(double x, double y)
        {
            BelneNor.MbCartPoint a = A;
            BelneNor.MbCartPoint b = B;

            // The query point and both ends are lifted to 3D with z set to 0 before calling
            // Methods.IsPointOnLine.
            return Methods.IsPointOnLine(x, y, 0.0, a.x, a.y, 0.0, b.x, b.y, 0.0, 0.0);
        }
    }

    internal class ProjTriangle : ProjLine
    {
        private BelneNor.MbCartPoint m_c;

        public BelneNor.MbCartPoint C
        {
            get
            {
                return m_c;
            }
        }

        public ProjTriangle(int id, BelneNor.MbCartPoint a, BelneNor.MbCartPoint b, BelneNor.MbCartPoint c) : base(id, a, b)
        {
            m_c = c;
        }

        /// <summary>
        /// Each d is the 2D cross product of one edge with the vector to P, so its sign tells which
        /// side of that edge P lies on. P counts as contained when all three signs agree, or when
        /// one or two are zero and the rest agree, which covers edges and vertices. Example: for
        /// triangle (0,0), (1,0), (0,1) and P at (0.2,0.2), the values are d1 = 0.2, d2 = 0.8 - 0.2
        /// = 0.6 and d3 = 0.2. All three are positive, so the result is true.
        /// </summary>
        public override bool ContainsPoint(double x, double y)
        {
            double ax = A.x;
            double ay = A.y;
            double bx = B.x;
            double by = B.y;
            double cx = C.x;
            double cy = C.y;
            double px = x;
            double py = y;

            double d1 = (ax - px) * (by - ay) - (bx - ax) * (ay - py);
            double d2 = (bx - px) * (cy - by) - (cx - bx) * (by - py);
            double d3 = (cx - px) * (ay - cy) - (ax - cx) * (cy - py);

            // The final clause rejects the case where all three values are zero, which arises when
            // A, B and C are collinear and P lies on their line.
            return
                (
                    (Pelvira.Bim.Util.FGT(d1, 0) && Pelvira.Bim.Util.FGT(d2, 0) && Pelvira.Bim.Util.FGT(d3, 0)) ||
                    (Pelvira.Bim.Util.FLT(d1, 0) && Pelvira.Bim.Util.FLT(d2, 0) && Pelvira.Bim.Util.FLT(d3, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d1, 0) && Pelvira.Bim.Util.FGT(d2, 0) && Pelvira.Bim.Util.FGT(d3, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d1, 0) && Pelvira.Bim.Util.FLT(d2, 0) && Pelvira.Bim.Util.FLT(d3, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d2, 0) && Pelvira.Bim.Util.FGT(d1, 0) && Pelvira.Bim.Util.FGT(d3, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d2, 0) && Pelvira.Bim.Util.FLT(d1, 0) && Pelvira.Bim.Util.FLT(d3, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d3, 0) && Pelvira.Bim.Util.FGT(d1, 0) && Pelvira.Bim.Util.FGT(d2, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d3, 0) && Pelvira.Bim.Util.FLT(d1, 0) && Pelvira.Bim.Util.FLT(d2, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d1, 0) && Pelvira.Bim.Util.FEQ(d2, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d1, 0) && Pelvira.Bim.Util.FEQ(d3, 0)) ||
                    (Pelvira.Bim.Util.FEQ(d2, 0) && Pelvira.Bim.Util.FEQ(d3, 0))
                ) &&
                !(Pelvira.Bim.Util.FEQ(d1, 0) && Pelvira.Bim.Util.FEQ(d2, 0) && Pelvira.Bim.Util.FEQ(d3, 0));
        }
    }
}
