using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using Pelvira;
using BelneNor;

namespace VelleVel.RefKeyAlgorithm
{
    internal class SerialRKAlgorithm : RKAlgorithmBase
    {
        private readonly MbSolid m_solid;
        private MbFace m_mainFace;
        private ICollection<MbFace> m_faces = new List<MbFace>();

        public SerialRKAlgorithm(MbSolid newSolid, MbFace face = null) : base(newSolid)
        {
            if(newSolid is null)
                return;
            
            newSolid.GetFaces(m_faces);
            m_solid = newSolid;
            m_mainFace = face;
        }

        protected override void StartAlgorithm()
        {
            // A null solid leaves the face list empty and m_solid unset, so this return also keeps
            // the final write-back from touching a null solid.
            if (m_faces.Count == 0)
                return;

            RefKeyFEV refKeyFevMainFace;
            if (m_mainFace is not null)
                refKeyFevMainFace = SmUtils.GetRefKeyFEV(m_mainFace);
            else 
                refKeyFevMainFace = GetRkMainFace(m_faces.FirstOrDefault());
            
            
            // При добавлении грани в функции нам важно добавить ИД грани к уже существующим в RK соседних граней.
            // Для этого сначала обработаем все грани с соседями с RK
            foreach (var face in m_faces)
            {
                if (!SmUtils.GetRefKeyFEV(face).IsNull)
                    continue;
                
                var allEdges = face.GetAllEdges();
                if (allEdges is null) 
                    continue;
                foreach (var edge in allEdges)
                {
                    if (!SmUtils.GetRefKeyFEV(edge).IsNull)
                        continue;

                    MbFace faceWithRefKey = null;
                    var plus = edge.facePlus;
                    var minus = edge.faceMinus;

                    // When both sides of an edge are the same face, dropping the minus side stops
                    // that face from being treated as its own keyed neighbour.
                    if (plus is not null && minus is not null && 
                        SmUtils.ToNativePtr(plus.MPtr) == SmUtils.ToNativePtr(minus.MPtr))
                        minus = null;

                    if (plus is not null && face is not null && 
                        SmUtils.ToNativePtr(plus.MPtr) == SmUtils.ToNativePtr(face.MPtr))
                        faceWithRefKey = minus;
                    else if (minus is not null && face is not null && 
                             SmUtils.ToNativePtr(minus.MPtr) == SmUtils.ToNativePtr(face.MPtr))
                        faceWithRefKey = plus;

                    if (faceWithRefKey is null)
                        continue;
                    
                    var refKeyFev = SmUtils.GetRefKeyFEV(faceWithRefKey);
                    if(refKeyFev.IsNull)
                        continue;
                    
                    // Добавим текущую функцию в RK, если ее там нет
                    var doAppend = true;
                    var allFeatureIds = refKeyFev.AllFeatureIDs;
                    if (allFeatureIds != null)
                    {
                        // The current feature is appended only once per key, so a keyed face
                        // bordering several unkeyed faces is written only once.
                        var founded = allFeatureIds.Find((ftrId) => ftrId == RefKeyFEV.CurrentFeatureID);
                        if (founded == RefKeyFEV.CurrentFeatureID)
                            doAppend = false;
                    }

                    if (!doAppend) 
                        continue;
                    refKeyFev.AppendFeatureID(RefKeyFEV.CurrentFeatureID, RefKeyFEV.FeatureMode.CreateByFeature | RefKeyFEV.FeatureMode.ModifyByFeature);
                    refKeyFev.SetToNativeFEV(SmUtils.ToNativePtr(faceWithRefKey.MPtr));
                }
            }
            
            // Теперъ сделаем обработку всех остальных граней.
            // В которых будет RK главной грани, относительно к которой будет построен
            // этот список.
            // У остальных граней будет RK hash-функция от того ФЕВ через обертку Reuse.
            uint dataIdx = 0;
            foreach (var face in m_faces)
            {
                // Faces keyed before this pass keep their keys and use up no index.
                if (!SmUtils.GetRefKeyFEV(face).IsNull)
                    continue;

                using var refKeyFev = new RefKeyFEV();
                refKeyFev.InitByFeatureID(RefKeyFEV.Topology.Face);
                refKeyFev.AppendReuse(refKeyFevMainFace, RefKeyFEV.CurrentFeatureID);
                // The counter tells apart faces that share the same main-face base. It follows
                // list order, so the third unkeyed face gets 2 and reordering the faces changes
                // their keys.
                refKeyFev.AppendData(dataIdx++);
                refKeyFev.SetToNativeFEV(SmUtils.ToNativePtr(face.MPtr));
            }

            // Keys reach the model only after every face has been set.
            Mc3D.Service.AssignRefKeysToNative3dModel(SmUtils.ToNativePtr(m_solid.MPtr));
        }

        private RefKeyFEV GetRkMainFace(MbFace face)
        {
            var biggestRk = new RefKeyFEV();
            var adjacentFaces = face.GetAdjacentSheetFaces();
            foreach (var adjacentFace in adjacentFaces)
            {
                var refKeyFev = SmUtils.GetRefKeyFEV(adjacentFace);
                // The replacement is made when a key is shorter, so this keeps the shortest
                // adjacent key. The empty starting key is replaced by the first non-empty adjacent
                // key, and with no keyed adjacent faces it comes back empty.
                if(!refKeyFev.IsNull && (refKeyFev.Length < biggestRk.Length || biggestRk.IsNull))
                    biggestRk = refKeyFev;
            }

            return biggestRk;
        }
    }
}
