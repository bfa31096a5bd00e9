/*
 * Two interactive selectors drive an ObjectSelector and turn the user's clicks into selection
 * events. FoldLineSelector gathers sheet faces plus a sketch profile that serves as the fold line.
 * FoldSelector gathers a fixed face plus pairs of bend faces. Each one installs a mouse-movement
 * filter that decides which hovered objects are pickable and a Select handler that toggles
 * membership and raises OnSelect. The IColorGraphics highlight is fed by a lambda over live
 * fields. Run brackets the selector's Start between suppressing and unsuppressing the sheet-metal
 * feature, and Terminate disposes the graphics and stops the selector.
 */
namespace VelleVel.Selectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VelleVel.Extensions;
    using Pelvira;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;
    using Pelvira.Mc3D;
    using BelneNor;
    using static BelneNor.ActionSheet;
    using static SmUtils;

    /// <summary>
    /// The selection counts as complete (IsSelected) only when at least one face and a profile are
    /// both present. MultipleArgs is set so that several arguments are reported.
    /// </summary>
    internal class FoldLineSelector : Selector<FoldLineSelector.FoldLineEventArgs>
    {
        private readonly SmSheetMetalFeature m_feature;

        /// <summary>
        /// Receives a profile that has been replaced by a different one, after that profile is
        /// hidden and its sketch is shown again.
        /// </summary>
        private readonly ProfileCache m_profileCache;

        private readonly ObjectSelector m_objectSelector;

        private IColorGraphics m_colorGraphics;

        /// <summary>
        /// Set before the create-mode Terminate call so that the automatic termination happens only
        /// once.
        /// </summary>
        private bool m_isCompletion;

        /// <summary>
        /// Order matters here: the first entry is the reference face for body and placement checks,
        /// and the last entry is the plane for a sketch built around a picked non-sketch line.
        /// </summary>
        private List<McObjectId> m_facesID = new List<McObjectId>();

        private SketchProfile? m_profile;

        /// <summary>
        /// Holds either the parent sketch of the initial profile or the last non-face object that
        /// was clicked.
        /// </summary>
        private McObjectId m_lineId;

        /// <summary>
        /// A value of -1 means no graphics-subentity marker has been captured, and a picked planar
        /// sketch then yields no profile.
        /// </summary>
        private int m_gsMarker = -1;

        public FoldLineSelector(
            ObjectSelector selector,
            McObjectId profileID,
            IEnumerable<McObjectId> foldFaceIDs,
            SmSheetMetalFeature feature,
            ProfileCache profileCache,
            IColorGraphics colorGraphics)
        {
            m_feature = feature;
            m_profileCache = profileCache;
            m_objectSelector = selector;
            m_objectSelector.SetMouseMovementFilter(MouseMovementFilter);
            m_objectSelector.Select += ObjectSelector_Select;
            m_profile = profileID.GetObjectOfType<SketchProfile>();
            if (m_profile != null)
            {
                m_lineId = m_profile.ParentSketchID;
            }

            m_facesID = foldFaceIDs.ToList();
            m_colorGraphics = colorGraphics;
            // The lambda reads the fields each time it is invoked, so later face toggles and line
            // picks show up in the highlight without re-registering it.
            m_colorGraphics.UseObjects(() =>
            {
                var list = new List<McObjectId>(m_facesID);
                if (!m_lineId.IsNull)
                {
                    list.Add(m_lineId);
                }

                return list;
            });
            IsSelected = m_facesID.Any() && m_profile != null;
            MultipleArgs = true;
        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();
            m_objectSelector.Terminate();
        }

        /// <summary>
        /// The parent sketch is shown first so that its curves can be picked, and the sketch and
        /// profile are hidden again once selection ends.
        /// </summary>
        protected override void Run()
        {
            if (m_profile != null)
            {
                m_profile.ParentSketch.ShowNow();
            }

            m_colorGraphics.Show();
            m_feature.SuppressNow();
            m_objectSelector.Start();
            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
            if (m_profile != null)
            {
                m_profile.ParentSketch.HideNow();
                m_profile.HideNow();
            }
        }

        /// <summary>
        /// A face click toggles that face, and any other click replaces the line id and its marker.
        /// On every click, including face clicks, the profile is derived again from the current
        /// line id.
        /// </summary>
        private void ObjectSelector_Select(object sender, InputResult inputResult)
        {
            if (inputResult.ObjectId.IsFace)
            {
                UpdateFaceIDs(inputResult.ObjectId);
            }
            else
            {
                m_lineId = inputResult.ObjectId;
                m_gsMarker = inputResult.Geometry.GSMarker;
            }

            var profiel = GetProfileFromObjectID(m_lineId, m_gsMarker);
            // A line is set but no profile can be built from it, so the stale profile is hidden
            // and dropped, which makes IsSelected false.
            if (!m_lineId.IsNull && profiel == null && m_profile != null)
            {
                m_profile.HideNow();
                m_profile = null;
            }

            if (profiel != null)
            {
                // When a different profile replaces the current one, the old one is hidden, its
                // sketch is re-shown for further picking, and it is handed to the cache.
                if (m_profile != null && m_profile.ID != profiel.ID)
                {
                    m_profile.HideNow();
                    m_profile.ParentSketch.ShowNow();
                    m_profileCache.Add(m_profile);
                }

                if (m_profile != null)
                {
                    m_colorGraphics.Hide();
                }

                var foldLine = profiel.AsLineC3D();
                // Faces that do not contain the new fold line are removed so that the face set
                // stays consistent with the line.
                DeselectFaces(foldLine);
                m_profile = profiel;
            }

            IsSelected = m_facesID.Any() && m_profile != null;
            if (IsSelected)
            {
                // The live m_facesID list is passed, so later toggles are visible through the
                // event args.
                OnSelect(new FoldLineEventArgs(m_profile.ID, m_facesID));

                // In create mode the first complete selection ends the selector. The early return
                // skips the Show below, because Terminate has already disposed the graphics.
                if (m_feature.CreateModeFeature && !m_isCompletion)
                {
                    m_isCompletion = true;
                    Terminate();
                    return;
                }
            }

            m_colorGraphics.Show();
        }

        private void DeselectFaces(MbCurve3D line)
        {
            if (line == null)
            {
                return;
            }

            // Ids are collected first and removed afterwards, because removing from m_facesID
            // while enumerating it would throw. Ids that do not convert to a face are also
            // removed.
            var toDeselect = new List<McObjectId>();
            foreach (var id in m_facesID)
            {
                var face = id.ConvertToC3D<MbFace>();
                if (face == null || !face.IsLineOnFace(line))
                {
                    toDeselect.Add(id);
                }
            }

            foreach (var id in toDeselect)
            {
                m_facesID.Remove(id);
            }
        }

        /// <summary>
        /// A click on an already selected face removes it, so a second click undoes the first.
        /// </summary>
        private void UpdateFaceIDs(McObjectId faceID)
        {
            if (m_facesID.Contains(faceID))
            {
                m_facesID.Remove(faceID);
            }
            else
            {
                m_facesID.Add(faceID);
            }
        }

        /// <summary>
        /// There are two paths. A planar sketch yields a region profile chosen by the GS marker,
        /// and any other object is placed into a new sketch on the last selected face as an
        /// open-curve profile. With no faces selected, the second path returns null.
        /// </summary>
        private SketchProfile? GetProfileFromObjectID(McObjectId objectId, int GSMarker)
        {
            if (objectId.IsNull)
            {
                return null;
            }

            var planarSketch = objectId.GetObjectOfType<PlanarSketch>();
            if (planarSketch != null && GSMarker == -1)
            {
                return null;
            }

            SketchProfile? profile = null;
            if (planarSketch != null)
            {
                profile = planarSketch.CreateProfile();
                // The entity is updated only when adding or removing the region reported a change.
                if (profile.AddOrRemoveRegionByGsMarkers(new[] { GSMarker }))
                {
                    profile.DbEntity.Update();
                }
            }
            else
            {
                if (!m_facesID.LastOrDefault().IsNull)
                {
                    planarSketch = new PlanarSketch();
                    planarSketch.DbEntity.AddToCurrentDocument();
                    planarSketch.PlanarEntityID = m_facesID.LastOrDefault();
                    planarSketch.AddObject(objectId);
                    profile = planarSketch.CreateProfile();
                    profile.InitAsSingleOpenCurveProfile();
                }
            }

            if (profile != null)
            {
                // The previous profile is hidden as soon as a new one exists. The caller decides
                // whether to replace it.
                m_profile?.HideNow();
            }

            return profile;
        }

        private void MouseMovementFilter(InputEventArgs e)
        {
            // Accepts sheet faces that fit the current selection, any edge or vertex, and
            // line segments that pass IsSuitableLine.
            e.Accept = (e.ObjectId.IsFace && IsSuitableFace(e.ObjectId))
                       || (e.ObjectId.IsFEV && !e.ObjectId.IsFace)
                       || (!e.ObjectId.IsNull && IsSuitableLine(e));
        }

        /// <summary>
        /// Only line segments qualify. With faces selected, the segment must lie on at least one of
        /// them. Example: faces A and B, with the line on B only, gives All false, so the line is
        /// accepted. If no id converts to a face, All over the empty set is true and the line is
        /// rejected.
        /// </summary>
        private bool IsSuitableLine(InputEventArgs e)
        {
            var ptId = e.AsLineSeg3d();

            if (ptId == null)
            {
                return false;
            }

            if (m_facesID.Any())
            {
                var mbLine = SmUtils.Curve3dFromNativePtr(ptId.To3dModelerCurve());
                if (mbLine == null)
                {
                    return false;
                }

                if (m_facesID
                    .Select(x => x.ConvertToC3D<MbFace>())
                    .Where(x => x != null)
                    .All(x => !x.IsLineOnFace(mbLine)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A face is accepted only if it is a sheet face, belongs to the same parent as the first
        /// selected face, has a colinear placement with that face, and contains the current fold
        /// line when one exists.
        /// </summary>
        private bool IsSuitableFace(McObjectId faceId)
        {
            var curFace = faceId.ConvertToC3D<MbFace>();
            if (curFace == null || !curFace.IsSheetFace())
            {
                return false;
            }

            if (m_facesID.Any())
            {
                if (m_facesID.First().ParentId != faceId.ParentId)
                {
                    return false;
                }
            }

            if (m_facesID.Any())
            {
                var fixedFace = m_facesID.First().ConvertToC3D<MbFace>();
                if (!curFace.IsColinearPlacement(fixedFace))
                {
                    return false;
                }
            }

            var fl = GetFoldLine();
            if (fl != null)
            {
                var result = curFace.IsLineOnFace(fl);
                if (!result)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The line comes from the current profile first, and otherwise from the raw picked
        /// segment. It is null when neither exists.
        /// </summary>
        private MbCurve3D? GetFoldLine()
        {
            MbCurve3D? line = null;

            if (m_profile != null)
            {
                line = m_profile.AsLineC3D();
            }
            else if (!m_lineId.IsNull)
            {
                if (m_lineId.TryGetLineSeg3d(out var res))
                {
                    line = SmUtils.ConvertToC3D(res);
                }
            }

            return line;
        }

        internal class FoldLineEventArgs : EventArgs
        {
            public FoldLineEventArgs(McObjectId profileID, IEnumerable<McObjectId> faceIDs)
            {
                ProfileID = profileID;
                FoldFaceIDs = faceIDs;
            }

            public McObjectId ProfileID { get; private set; }

            public IEnumerable<McObjectId> FoldFaceIDs { get; private set; }
        }
    }

    /// <summary>
    /// Bends controls which bend faces can be hovered. Bent accepts only non-planar bend faces,
    /// UnBent accepts only planar ones, and All skips the check.
    /// </summary>
    internal class FoldSelector : Selector<FoldSelector.FoldEventArgs>
    {
        public enum Bends
        {
            Bent,

            UnBent,

            All,
        }

        private readonly ObjectSelector m_selector;

        private readonly IColorGraphics m_colorGraphics;

        private readonly Bends m_bends;

        private McObjectId m_fixedFaceID;

        private List<McObjectId> m_foldFaceIDs = new List<McObjectId>();

        private SmSheetMetalFeature m_feature;

        /// <summary>
        /// Kept so that removals made through the Delete methods can report the last click point.
        /// Before any click it holds its default value.
        /// </summary>
        private Point3d m_clickPoint;

        public FoldSelector(
            ObjectSelector selector,
            McObjectId faceID,
            IEnumerable<McObjectId> foldFaceIDs,
            SmSheetMetalFeature feature,
            IColorGraphics colorGraphics,
            Bends bends)
        {
            m_feature = feature;
            m_colorGraphics = colorGraphics;
            // The fixed face id is added even while it is still null.
            m_colorGraphics.UseObjects(
                () => new List<McObjectId>(m_foldFaceIDs) { m_fixedFaceID });
            m_selector = selector;
            m_selector.SetMouseMovementFilter(MouseMovementFilter);
            m_selector.Select += Selector_Select;
            SetSelection(faceID, foldFaceIDs);
            m_bends = bends;
        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();
            m_selector.Terminate();
        }

        /// <summary>
        /// A null list is logged and the previous selection is kept unchanged. Otherwise both
        /// values are replaced and IsSelected requires fold faces and a fixed face.
        /// </summary>
        public void SetSelection(McObjectId fixedFaceID, IEnumerable<McObjectId> foldFaceIDs)
        {
            if (foldFaceIDs == null)
            {
                Logger.LogError("Null");
                return;
            }

            m_fixedFaceID = fixedFaceID;
            m_foldFaceIDs = foldFaceIDs.ToList();
            IsSelected = m_foldFaceIDs.Any() && !m_fixedFaceID.IsNull;
        }

        /// <summary>
        /// Unlike FoldLineSelector, this method suppresses the feature before showing the
        /// highlight, and it unsuppresses before hiding it.
        /// </summary>
        protected override void Run()
        {
            m_feature.SuppressNow();
            m_colorGraphics.Show();
            m_selector.Start();
            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
        }

        /// <summary>
        /// Non-face picks are ignored. A face suitable as the fixed face replaces the fixed face,
        /// and any other face must have a paired bend face or the click is ignored.
        /// </summary>
        private void Selector_Select(object sender, InputResult e)
        {
            var id = e.ObjectId;
            var face = id.ConvertToC3D<MbFace>();
            if (face == null)
            {
                return;
            }

            var clickPoint = m_clickPoint = e.Point;
            if (ActionSheet.IsSuitableForFixed(face))
            {
                m_fixedFaceID = id;
            }
            else
            {
                var bend = ActionSheet.FindPairBendFace(face);
                if (bend == null)
                {
                    return;
                }

                var pairId = SmUtils.GetIDFromC3DElement(
                    bend,
                    e.ObjectId.ParentId);

                // The bend face and its pair are toggled as one unit. If either one is already
                // listed, both are removed, so a list holding only one of them still ends up
                // without both.
                if (m_foldFaceIDs.Contains(id) || m_foldFaceIDs.Contains(pairId))
                {
                    m_foldFaceIDs.Remove(id);
                    m_foldFaceIDs.Remove(pairId);
                }
                else
                {
                    m_foldFaceIDs.Add(id);
                    m_foldFaceIDs.Add(pairId);
                }
            }

            m_colorGraphics.Show();
            // Here only the fold faces count toward IsSelected, and OnSelect is raised only when
            // at least one fold face remains.
            IsSelected = m_foldFaceIDs.Any();
            if (IsSelected)
            {
                OnSelect(new FoldEventArgs(m_fixedFaceID, clickPoint, m_foldFaceIDs));
                // The feature is suppressed again after the handlers have run.
                m_feature.SuppressNow();
            }
        }

        /// <summary>Takes a bend face (and its paired face) out of the selection, as a click on it does.</summary>
        public void DeleteBendFaceSelection(McObjectId id)
        {
            var face = id.ConvertToC3D<MbFace>();
            var bend = face == null ? null : ActionSheet.FindPairBendFace(face);
            m_foldFaceIDs.Remove(id);
            if (bend != null)
                m_foldFaceIDs.Remove(SmUtils.GetIDFromC3DElement(bend, id.ParentId));
            OnFoldFacesChanged();
        }

        /// <summary>
        /// Clearing the list still raises OnSelect, now with an empty face list.
        /// </summary>
        public void DeleteAllBendFaces()
        {
            m_foldFaceIDs.Clear();
            OnFoldFacesChanged();
        }

        /// <summary>
        /// This method always raises OnSelect, even when nothing remains selected, unlike
        /// Selector_Select.
        /// </summary>
        private void OnFoldFacesChanged()
        {
            m_colorGraphics.Show();
            IsSelected = m_foldFaceIDs.Any();
            OnSelect(new FoldEventArgs(m_fixedFaceID, m_clickPoint, m_foldFaceIDs));
        }

        /// <summary>
        /// Rejects objects that are not faces and faces from a different parent than the selected
        /// faces. Accepted objects leave e.Accept as it was on entry, because the method never sets
        /// it to true.
        /// </summary>
        private void MouseMovementFilter(InputEventArgs e)
        {
            if (!e.ObjectId.IsFace)
            {
                e.Accept = false;
                return;
            }

            if (m_foldFaceIDs.Any())
            {
                if (m_foldFaceIDs.First().ParentId != e.ObjectId.ParentId)
                {
                    e.Accept = false;
                    return;
                }
            }

            if (!m_fixedFaceID.IsNull)
            {
                if (m_fixedFaceID.ParentId != e.ObjectId.ParentId)
                {
                    e.Accept = false;
                    return;
                }
            }

            if (m_bends == Bends.All)
            {
                return;
            }

            var face = e.ObjectId.ConvertToC3D<MbFace>();
            if (face == null)
            {
                e.Accept = false;
                return;
            }

            // Only faces whose names mark them as inner or outer bends are filtered by planarity.
            // Example: with Bent and a planar bend face, the first test passes, while the second
            // finds m_bends != UnBent and a planar face, so the face is rejected.
            if (face.name.IsInnerBend() || face.name.IsOuterBend())
            {
                if (m_bends != Bends.Bent && !face.IsPlanar())
                {
                    e.Accept = false;
                    return;
                }

                if (m_bends != Bends.UnBent && face.IsPlanar())
                {
                    e.Accept = false;
                    return;
                }
            }
        }

        internal class FoldEventArgs : EventArgs
        {
            /// <summary>
            /// foldFaceIDs is stored as given, which is the selector's own list when raised from
            /// the selector, so it reflects later changes.
            /// </summary>
            public FoldEventArgs(
                McObjectId faceID,
                Point3d clickPoint,
                IEnumerable<McObjectId> foldFaceIDs)
            {
                FaceID = faceID;
                ClickPoint = clickPoint;
                FoldFaceIDs = foldFaceIDs;
            }

            public McObjectId FaceID { get; private set; }

            public Point3d ClickPoint { get; private set; }

            public IEnumerable<McObjectId> FoldFaceIDs { get; private set; }
        }
    }
}
