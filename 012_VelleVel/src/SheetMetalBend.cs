/*
 * Records one bend of a sheet solid: its coefficient, radius, angle and cone angle, plus the inner
 * and outer faces, kept as object ids relative to a parent solid id. The face properties convert
 * between those ids and kernel MbFace objects on every access, so each get builds a new array and
 * each set replaces the stored ids. Equality and persistence cover all seven fields.
 * ReadFromStream creates an empty instance through the private constructor and fills it from the
 * stream.
 */
using Pelvira;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;


namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    public class SheetMetalBend : IMcStreamSerializable, IEquatable<SheetMetalBend>
    {
        private double m_coefficient;
        private double m_radius;
        private double m_coneAngle;
        private double m_angle;
        /// <summary>
        /// Both face arrays start empty rather than null, so AllFaceIDs and the Contains methods
        /// work before any faces are set.
        /// </summary>
        private McObjectId[] m_idsInnerFaces = new McObjectId[0];
        private McObjectId[] m_idsOuterFaces = new McObjectId[0];
        /// <summary>
        /// Used by GetIdOfFaces when faces are assigned; the public constructor sets it, while the
        /// private one leaves it to read.
        /// </summary>
        private McObjectId m_idParent;

        private SheetMetalBend() { }

        public SheetMetalBend(McObjectId idSolid)
        {
            m_idParent = idSolid;
        }

        /// <summary>
        /// The bend is always assigned, even when read fails; callers must check the result,
        /// because the object may be only partly filled.
        /// </summary>
        public static hresult ReadFromStream(McStream stream, out SheetMetalBend bend)
        {
            bend = new SheetMetalBend();
            return bend.read(stream);
        }

        public double Coefficient { get => m_coefficient; set => m_coefficient = value; }
        public double Radius { get => m_radius; set => m_radius = value; }
        public double Angle { get => m_angle; set => m_angle = value; }
        public double ConeAngle { get => m_coneAngle; set => m_coneAngle = value; }
        /// <summary>
        /// The getter drops ids that no longer convert to a face, so it can return fewer faces than
        /// there are stored ids.
        /// </summary>
        public MbFace_RPArray InnerFaces { get => ConvertToMbFaces(m_idsInnerFaces); set => m_idsInnerFaces = GetIdOfFaces(value); }
        public MbFace_RPArray OuterFace { get => ConvertToMbFaces(m_idsOuterFaces); set => m_idsOuterFaces = GetIdOfFaces(value); }
        /// <summary>
        /// Union removes duplicates, so a face id stored in both lists appears once.
        /// </summary>
        public IEnumerable<McObjectId> AllFaceIDs => m_idsInnerFaces.Union(m_idsOuterFaces);

        public bool ContainsInnerFaceWithRefKey(RefKeyFEV rkInnerFace)
        {
            // Matches on the ref key alone; parent ids are not compared.
            return m_idsInnerFaces.Any(x => x.RefKey.Equals(rkInnerFace));
        }
        public bool ContainsInnerFaceWithId(McObjectId innerFaceId)
        {
            // The query id is rebuilt from its parent id and ref key. Each stored id is then
            // expanded with ActualizeMultiple, so one stored id can match any of several current
            // ids.
            var faceIdSubstApplied = McObjectId.FromRefKey(innerFaceId.ParentId, innerFaceId.RefKey);
            return m_idsInnerFaces.SelectMany(x => x.ActualizeMultiple()).Any(x=>x==faceIdSubstApplied);
        }

        public bool Equals(SheetMetalBend other)
        {
            // The face lists are compared as sets, ignoring order and duplicates; the doubles use
            // exact equality; other must not be null.
            bool equal = m_idParent == other.m_idParent
                && new HashSet<McObjectId>(m_idsInnerFaces).SetEquals(other.m_idsInnerFaces)
                && new HashSet<McObjectId>(m_idsOuterFaces).SetEquals(other.m_idsOuterFaces)
                && m_coefficient == other.m_coefficient
                && m_radius == other.m_radius
                && m_angle == other.m_angle
                && m_coneAngle == other.m_coneAngle;

            return equal;
        }

        /// <summary>
        /// Accepts any minor version under major 1, which includes the 1.1 that write produces; the
        /// field order must mirror write.
        /// </summary>
        public hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_Fail;

            if (major != 1)
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_coefficient))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_radius))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_angle))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_coneAngle))
                return hresult.E_FAIL;

            if (!stream.GetIdArr(out m_idsInnerFaces))
                return hresult.E_FAIL;

            if (!stream.GetIdArr(out m_idsOuterFaces))
                return hresult.E_FAIL;

            if (!stream.GetId(ref m_idParent))
                return hresult.E_FAIL;

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        public hresult write(McStream stream)
        {
            // Tags version 1.1; read checks only the major number, so it reads this block back.
            if (!stream.PutVersion(1, 1))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_coefficient))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_radius))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_angle))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_coneAngle))
                return hresult.E_FAIL;

            if (!stream.PutIdArr(m_idsInnerFaces))
                return hresult.E_FAIL;

            if (!stream.PutIdArr(m_idsOuterFaces))
                return hresult.E_FAIL;

            if (!stream.PutId(m_idParent))
                return hresult.E_FAIL;

            if (!stream.WriteVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }

        #region Helpers

        private McObjectId[] GetIdOfFaces(IEnumerable<MbFace> faces) => faces.Select(x => x.GetId(m_idParent)).ToArray();
        private MbFace_RPArray ConvertToMbFaces(IEnumerable<McObjectId> m_idsFaces)
        {
            // Ids whose conversion gives null are skipped rather than passed on as null entries.
            return new MbFace_RPArray(m_idsFaces.Select(x => x.ConvertToC3D<MbFace>()).Where(n => n != null).ToList());
        }

        #endregion
    }
}
