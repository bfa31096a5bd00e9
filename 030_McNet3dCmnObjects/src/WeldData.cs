/*
 * Holds a set of welds keyed by PairId, a width, and the short join curves between welds whose
 * ends meet. MakeConnectionCurves compares the endpoints of every pair of welds. Where two ends
 * fall within a tolerance built from the width, it adds a straight segment or a three-point arc
 * between them to connectionCurves. The write and read pair store the weld count and each weld in
 * a version 1 block. Read adds into the existing dictionary and moves clashing keys to the next
 * free index.
 */
using Pelvira;
using Pelvira.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Mc3D;

namespace McNet3dCmnObjects
{
    public class WeldData : IMcStreamSerializable
    {
        /// <summary>
        /// Keyed by the parent ids plus an index, so one pair can own several welds that differ
        /// only in the index.
        /// </summary>
        public Dictionary<PairId, Weld> mWelds = new Dictionary<PairId, Weld>();

        /// <summary>
        /// Stays null until MakeConnectionCurves runs; each run replaces the list.
        /// </summary>
        public List<Curve3d> connectionCurves;

        public double mWidth;

        public WeldData()
        {
            this.mWidth = 0;
        }

        /// <summary>
        /// Stores the given dictionary itself rather than a copy, so later changes the caller makes
        /// to it show up here.
        /// </summary>
        public void Set(Dictionary<PairId, Weld> welds, double width)
        {
            this.mWelds = welds;
            this.mWidth = width;
        }

        /// <summary>
        /// Each key and weld is rebuilt through the PairId and Weld constructors that take an
        /// existing instance, and only then does Set store them, so this object gets its own
        /// dictionary.
        /// </summary>
        public WeldData(Dictionary<PairId, Weld> welds, double width)
        {
            Dictionary<PairId, Weld> mWeldsTemp = new Dictionary<PairId, Weld>();

            foreach (var elem in welds)
            {
                PairId id = new PairId(elem.Key);
                Weld w = new Weld(elem.Value);
                mWeldsTemp.Add(id, w);
            }

            Set(mWeldsTemp, width);
        }

        public WeldData(double width)
        {
            this.mWidth = width;
        }

        public void MakeConnectionCurves()
        {
            connectionCurves = new List<Curve3d>();

            Point3d w1st, w1e, w2st, w2e, point;
            // Two ends count as meeting when IsEqualTo holds under a tolerance built from mWidth.
            Tolerance tol = new Tolerance(mWidth);

            // Takes four points: one just inside weld one, the meeting end of weld one, the
            // meeting end of weld two, and one just inside weld two. Each unit tangent points from
            // a weld's interior out through its end; if either is zero length, no curve is added.
            Action<List<Point3d>> createArc = (fits) =>
            {
                Vector3d tanVec1 = (fits[1] - fits[0]).GetNormal();
                Vector3d tanVec2 = (fits[2] - fits[3]).GetNormal();

                if (tanVec1.IsZeroLength() || tanVec2.IsZeroLength()) return;

                // Near parallel or antiparallel tangents (absolute dot product above 0.9) get a
                // straight segment; any other angle gets an arc.
                double smallAngle = 0.9;
                if (Math.Abs(tanVec1.DotProduct(tanVec2)) > smallAngle)
                {
                    LineSeg3d line = new LineSeg3d(fits[1], fits[2]);
                    connectionCurves.Add(line);
                }
                else
                {
                    var dist = fits[1].DistanceTo(fits[2]);
                    // The arc's middle point is the chord midpoint pushed along the sum of the
                    // tangents by dist times 0.10355. For ends (0,0,0) and (2,0,0) with tangents
                    // (1,0,0) and (0,1,0), the push is (1,1,0)*2*0.10355 = (0.207,0.207,0), giving
                    // mid (1.207,0.207,0).
                    Point3d mid = Point3d.Origin + (tanVec2 + tanVec1) * dist * 0.10355;

                    mid += (fits[1].GetAsVector() + fits[2].GetAsVector()) / 2;

                    CircArc3d arc = new CircArc3d(fits[1], mid, fits[2]);

                    connectionCurves.Add(arc);
                }
            };

            List<KeyValuePair<PairId, Weld>> welds = mWelds.ToList();

            // Each unordered pair is visited once because i starts at j+1, and welds without
            // geometry are skipped on both sides. All four start/end combinations are tested, so
            // one pair can add more than one curve.
            for (int j = 0; j < welds.Count; j++)
            {
                if (welds[j].Value.WeldGeom == null) continue;

                for (int i = j + 1; i < mWelds.Count; i++)
                {
                    if (welds[i].Value.WeldGeom == null) continue;
                    var d1 = welds[j].Value.WeldGeom.GetInterval();
                    var d2 = welds[i].Value.WeldGeom.GetInterval();

                    // One percent of each parameter range gives the point just inside each end,
                    // from which createArc takes the tangent direction.
                    double smallShift = d1.Length * 0.01;
                    double smallShiftSecond = d2.Length * 0.01;

                    w1st = welds[j].Value.WeldGeom.EvalPoint(d1.Lower);
                    w1e = welds[j].Value.WeldGeom.EvalPoint(d1.Upper);

                    w2st = welds[i].Value.WeldGeom.EvalPoint(d2.Lower);
                    w2e = welds[i].Value.WeldGeom.EvalPoint(d2.Upper);

                    // The same fits list is reused by all four end checks. It is cleared before
                    // each check fills it, so createArc always reads the four points of that check.
                    List<Point3d> fits = new List<Point3d>();

                    if (w1st.IsEqualTo(w2st, tol))
                    {
                        fits.Clear();
                        point = welds[j].Value.WeldGeom.EvalPoint(d1.Lower + smallShift);
                        fits.Add(point);
                        fits.Add(w1st);
                        fits.Add(w2st);
                        point = welds[i].Value.WeldGeom.EvalPoint(d2.Lower + smallShiftSecond);
                        fits.Add(point);
                        createArc(fits);
                    }

                    if (w1st.IsEqualTo(w2e, tol))
                    {
                        fits.Clear();
                        point = welds[j].Value.WeldGeom.EvalPoint(d1.Lower + smallShift);
                        fits.Add(point);
                        fits.Add(w1st);
                        fits.Add(w2e);
                        point = welds[i].Value.WeldGeom.EvalPoint(d2.Upper - smallShiftSecond);
                        fits.Add(point);
                        createArc(fits);
                    }

                    if (w1e.IsEqualTo(w2st, tol))
                    {
                        fits.Clear();
                        point = welds[j].Value.WeldGeom.EvalPoint(d1.Upper - smallShift);
                        fits.Add(point);
                        fits.Add(w1e);
                        fits.Add(w2st);
                        point = welds[i].Value.WeldGeom.EvalPoint(d2.Lower + smallShiftSecond);
                        fits.Add(point);
                        createArc(fits);
                    }

                    if (w1e.IsEqualTo(w2e, tol))
                    {
                        fits.Clear();
                        point = welds[j].Value.WeldGeom.EvalPoint(d1.Upper - smallShift);
                        fits.Add(point);
                        fits.Add(w1e);
                        fits.Add(w2e);
                        point = welds[i].Value.WeldGeom.EvalPoint(d2.Upper - smallShiftSecond);
                        fits.Add(point);
                        createArc(fits);
                    }
                }
            }
        }

        /// <summary>
        /// Only the count and the welds go into the block; mWidth and connectionCurves are not
        /// written, so read leaves them as they were.
        /// </summary>
        public hresult write(McStream S)
        {
            S.PutVersion(1, 0);

            S.PutInt(mWelds.Count);
            foreach (var weld in mWelds)
            {
                weld.Value.write(S);
            }

            S.WriteVersionBlockEnd();

            return hresult.s_Ok;
        }

        public hresult read(McStream S)
        {
            short maj, min;

            // A missing header, or any major version other than 1, stops reading with a version
            // error before anything is added.
            if (!S.GetVersion(out maj, out min))
            {
                return hresult.E_SER_DESERIALIZE_VERSION;
            }

            if (maj != 1)
            {
                return hresult.E_SER_DESERIALIZE_VERSION;
            }

            int count;

            if (!S.GetInt(out count))
            {
                return hresult.e_Fail;
            }

            // One Weld instance receives every record, and each dictionary entry gets a new Weld
            // built from it rather than wd itself.
            Weld wd = new Weld();
            for (int i = 0; i < count; i++)
            {
                wd.read(S);

                // Read adds to mWelds without clearing it. A key already present takes the lowest
                // index from 1 that is free for the same id1/id2; for example, with index 1 taken,
                // the weld goes in at index 2.
                if (mWelds.ContainsKey(wd.ParentsId))
                {
                    int mIdx = 0;
                    do
                    {
                        mIdx++;
                    }
                    while (mWelds.ContainsKey(new PairId(wd.ParentsId.id1, wd.ParentsId.id2, mIdx)));

                    mWelds.Add(new PairId(wd.ParentsId.id1, wd.ParentsId.id2, mIdx), new Weld(wd));
                }
                else
                {
                    mWelds.Add(wd.ParentsId, new Weld(wd));
                }
            }

            if (!S.ReadVersionBlockEnd())
            {
                return hresult.e_Fail;
            }

            return hresult.s_Ok;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }
    }
}
