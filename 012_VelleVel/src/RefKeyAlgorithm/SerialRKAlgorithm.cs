/*
 * Gives reference keys to the faces of a solid that lack them. The constructor collects the faces
 * once, and StartAlgorithm then works in two passes: for each unkeyed face it adds the current
 * feature ID to the key of each already keyed neighbour across its unkeyed edges, then gives every
 * face still unkeyed a new key built from the main face key and a running index. Finally, the keys
 * are passed to the native model of the solid.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Service;
using BelneNor;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class SerialRKAlgorithm : RKAlgorithmBase
    {
        private const RefKeyFEV.FeatureMode EdgeFeatureMode = (RefKeyFEV.FeatureMode)160;
        private const RefKeyFEV.Topology FaceTopology = (RefKeyFEV.Topology)1;

        /// <summary>
        /// Filled only by the constructor; it stays empty when the solid is null, which makes
        /// StartAlgorithm do nothing.
        /// </summary>
        private ICollection<MbFace> m_faces = new List<MbFace>();

        private readonly MbSolid? m_solid;
        private MbFace? m_mainFace;

        /// <summary>
        /// When face is null, the main key is later taken from the neighbours of the first
        /// collected face.
        /// </summary>
        public SerialRKAlgorithm(MbSolid? newSolid, MbFace? face = null) : base(newSolid)
        {
            if (newSolid is null)
                return;

            newSolid.GetFaces(m_faces);
            m_solid = newSolid;
            m_mainFace = face;
        }

        protected override void StartAlgorithm()
        {
            if (m_faces.Count == 0)
                return;

            // FirstOrDefault cannot yield null here, because the count check above guarantees at
            // least one face.
            RefKeyFEV rkMainFace = m_mainFace is not null
                ? SmUtils.GetRefKeyFEV(m_mainFace)
                : GetRkMainFace(m_faces.FirstOrDefault()!);

            // RK боковых граней, у которых не заполнен RK
            foreach (MbFace face in m_faces)
            {
                if (!SmUtils.GetRefKeyFEV(face).IsNull)
                    continue;

                ICollection<MbCurveEdge> edges = face.GetAllEdges();
                if (edges is null)
                    continue;

                foreach (MbCurveEdge edge in edges)
                {
                    if (!SmUtils.GetRefKeyFEV(edge).IsNull)
                        continue;

                    MbFace? faceOther = null;
                    var facePlus = edge.facePlus;
                    var faceMinus = edge.faceMinus;
                    // An edge with the same face on both sides is a seam; dropping faceMinus means
                    // that, when that face is the current one, faceOther ends up null and the edge
                    // is skipped rather than treating the face as its own neighbour.
                    if (facePlus is not null && faceMinus is not null
                        && SmUtils.ToNativePtr(facePlus.MPtr) == SmUtils.ToNativePtr(faceMinus.MPtr))
                    {
                        faceMinus = null;
                    }
                    // Faces are matched by native pointer, not by wrapper reference.
                    if (facePlus is not null && face is not null
                        && SmUtils.ToNativePtr(facePlus.MPtr) == SmUtils.ToNativePtr(face.MPtr))
                    {
                        faceOther = faceMinus;
                    }
                    else if (faceMinus is not null && face is not null
                        && SmUtils.ToNativePtr(faceMinus.MPtr) == SmUtils.ToNativePtr(face.MPtr))
                    {
                        faceOther = facePlus;
                    }
                    if (faceOther is null)
                        continue;

                    RefKeyFEV rkOtherFace = SmUtils.GetRefKeyFEV(faceOther);
                    if (rkOtherFace.IsNull)
                        continue;

                    List<int>? res = rkOtherFace.AllFeatureIDs;
                    // Skips neighbours whose key already lists the current feature ID, so it is
                    // appended at most once.
                    if (res is not null && res.Find(ftrId => ftrId == RefKeyFEV.CurrentFeatureID) is int id && id == RefKeyFEV.CurrentFeatureID)
                        continue;

                    rkOtherFace.AppendFeatureID(RefKeyFEV.CurrentFeatureID, EdgeFeatureMode);
                    rkOtherFace.SetToNativeFEV(SmUtils.ToNativePtr(faceOther.MPtr));
                }
            }

            // The index grows only for faces that receive a key, so three unkeyed faces get 0, 1
            // and 2 in collection order.
            uint unkeyedFaceIndex = 0;
            foreach (MbFace face1 in m_faces)
            {
                if (!SmUtils.GetRefKeyFEV(face1).IsNull)
                    continue;

                using var ftrRkFace = new RefKeyFEV();
                ftrRkFace.InitByFeatureID(FaceTopology);
                ftrRkFace.AppendReuse(rkMainFace, RefKeyFEV.CurrentFeatureID);
                ftrRkFace.AppendData(unkeyedFaceIndex++);
                ftrRkFace.SetToNativeFEV(SmUtils.ToNativePtr(face1.MPtr));
            }

            // m_solid is non-null here, because a null solid leaves m_faces empty and the method
            // returns early.
            Pelvira.Mc3D.Service.AssignRefKeysToNative3dModel(SmUtils.ToNativePtr(m_solid!.MPtr));
        }

        private RefKeyFEV GetRkMainFace(MbFace face)
        {
            // Stays empty if no adjacent sheet face has a key; for keys of lengths 5 and 3 the
            // result has length 3.
            var ret = new RefKeyFEV();
            var faces = face.GetAdjacentSheetFaces();
            foreach (MbFace faceAdj in faces)
            {
                RefKeyFEV rk = SmUtils.GetRefKeyFEV(faceAdj);
                // The first non-empty adjacent key seeds the result; after that the shortest key wins.
                if (!rk.IsNull && (rk.Length < ret.Length || ret.IsNull))
                    ret = rk;
            }

            return ret;
        }
    }
}
