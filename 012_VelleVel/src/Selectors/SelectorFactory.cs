/*
 * Builds the selector for each sheet-metal operation. Each method wraps a low-level ObjectSelector
 * or ProfileSelector, set up with the allowed geometry mask and usually a console hint, inside a
 * specialised selector that also gets the feature and the current inputs. It then forwards that
 * selector's Select event to the caller's callback. Nothing is picked here; picking starts only
 * when the caller runs the returned selector. CreateForRuled returns the concrete
 * RuledContourSelector and turns the chosen profile into its id.
 */
using VelleVel.Resources;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;

namespace VelleVel.Selectors
{
    /// <summary>
    /// Фабрика селекторов
    /// </summary>
    internal class SelectorFactory
    {
        /// <summary>
        /// Создает селектор для объекта SmSheetSolid
        /// </summary>
        public ISelector CreateForSheetSolid(McObjectId profileID, SmSheetMetalFeature feature, ProfileCache profileCache, Action<SketchProfile> select)
        {
            // The inner ProfileSelector starts from the profile behind profileID and accepts both
            // internal and external contours. The wrapper also gets the feature and the profile
            // cache.
            var AnyContourSelector = new AnyContourSelector(
                new ProfileSelector(false, EntityGeomType.sketchEntities | EntityGeomType.GT_ProfileExternal)
                {
                    HintConsole = Strings.console_Specify2DSketch,
                    Profile = profileID.GetObjectOfType<SketchProfile>(),
                    ProfileType = SketchProfile.GeomType.Internal | SketchProfile.GeomType.External
                }, feature, profileCache);
            // The lambda drops the sender and passes only the chosen profile to the callback.
            AnyContourSelector.Select += (object s, SketchProfile e) => { select(e); };
            return AnyContourSelector;
        }

        /// <summary>
        /// Создает селектор углов для отгиба с закрытием углов
        /// </summary>
        public ISelector CreateForCorner(List<McObjectId> partCornerIDs, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<IEnumerable<McObjectId>> select)
        {
            // Corners are picked among solid entities and edges. partCornerIDs is passed in as the
            // current corner set.
            var cornerBendSelector = new CornerBendSelector(
                new ObjectSelector(EntityGeomType.solidEntities | EntityGeomType.Edge)
                {
                    HintConsole = Strings.console_selectForCloseCorners
                }, partCornerIDs, feature, colorGraphics);
            // The callback gets the whole set of ids from each Select event.
            cornerBendSelector.Select += (object s, IEnumerable<McObjectId> e) => { select(e); };
            return cornerBendSelector;
        }

        /// <summary>
        /// Создать селектор для вывода угла в полку
        /// </summary>
        public ISelector CreateForEdge(SmSheetMetalFeature feature, IEnumerable<McObjectId> edgeID, IColorGraphics colorGraphics, Action<IEnumerable<McObjectId>> select)
        {
            // Only edges are accepted. edgeID supplies the edges already chosen, and colorGraphics
            // goes to the wrapper.
            var edgeSelector = new EdgeSelector(
                new ObjectSelector(EntityGeomType.Edge)
                {
                    HintConsole = Strings.console_SelectEdge
                }, feature, edgeID, colorGraphics);
            edgeSelector.Select += (object s, IEnumerable<McObjectId> e) => { select(e); };
            return edgeSelector;
        }

        /// <summary>
        /// Создать селектор для создания закрытого профиля
        /// </summary>
        public ISelector CreateForCurling(SmSheetMetalFeature feature, IEnumerable<McObjectId> edgeID, IColorGraphics colorGraphics, Action<IEnumerable<McObjectId>> select)
        {
            // The inner selector and hint are the same as in CreateForEdge; only the wrapper type
            // differs.
            var edgeSelector = new CurlingEdgeSelector(
                new ObjectSelector(EntityGeomType.Edge)
                {
                    HintConsole = Strings.console_SelectEdge
                }, feature, edgeID, colorGraphics);
            edgeSelector.Select += (object s, IEnumerable<McObjectId> e) => { select(e); };
            return edgeSelector;
        }

        /// <summary>
        /// Создать селектор для гиба СимСтиффенер
        /// </summary>
        public ISelector CreateForJumper(SmSheetMetalFeature feature, IEnumerable<McObjectId> edgeID, IColorGraphics colorGraphics, Action<IEnumerable<McObjectId>> select)
        {
            // Same edge-only inner selector again, wrapped in JumperEdgeSelector.
            var edgeSelector = new JumperEdgeSelector(
                new ObjectSelector(EntityGeomType.Edge)
                {
                    HintConsole = Strings.console_SelectEdge
                }, feature, edgeID, colorGraphics);
            edgeSelector.Select += (object s, IEnumerable<McObjectId> e) => { select(e); };
            return edgeSelector;
        }

        /// <summary>
        /// Создает селектор выбора грани для зенковки
        /// </summary>
        public ISelector CreateForReamer(McObjectId faceID, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<McObjectId> select)
        {
            // Accepts faces and solid entities; faceID is the face already chosen, if any.
            var selector = new FaceSelector(
                new ObjectSelector((EntityGeomType.Face | EntityGeomType.solidEntities | EntityGeomType.solidEntities))
                {
                    HintConsole = Strings.console_face
                }, faceID, feature, colorGraphics);
            // This callback gets a single id rather than a collection.
            selector.Select += (object s, McObjectId e) => { select(e); };
            return selector;
        }

        /// <summary>
        /// Создает селектор для сгиба по линии
        /// </summary>
        public ISelector CreateForFoldLine(McObjectId profileID, IEnumerable<McObjectId> foldFaceIDs, SmSheetMetalFeature feature, ProfileCache profileCache, IColorGraphics colorGraphics, Action<FoldLineSelector.FoldLineEventArgs> select)
        {
            // Accepts both faces and sketch entities. The wrapper gets the profile, the current
            // fold faces, the profile cache and colorGraphics.
            var foldLineSelector = new FoldLineSelector(
                new ObjectSelector(EntityGeomType.Face | EntityGeomType.sketchEntities)
                {
                    HintConsole = Strings.console_facesAndFoldline
                }, profileID, foldFaceIDs, feature, profileCache, colorGraphics);
            // The callback receives the FoldLineEventArgs raised by the wrapper.
            foldLineSelector.Select += (object s, FoldLineSelector.FoldLineEventArgs e) => { select(e); };
            return foldLineSelector;
        }

        /// <summary>
        /// Создает селектор входных данных для отгиба
        /// </summary>
        public ISelector CreateForBend(McObjectId faceID, IEnumerable<McObjectId> foldFaceIDs, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<FoldSelector.FoldEventArgs> select)
        {
            // Built exactly as in CreateForUnBend except for the last argument: Bends.UnBent here,
            // Bends.Bent there. That argument is the only thing that tells FoldSelector which
            // operation it serves.
            var foldSelector = new FoldSelector(
                new ObjectSelector((EntityGeomType.Face | EntityGeomType.solidEntities | EntityGeomType.solidEntities))
                {
                    HintConsole = Strings.console_fixedFaceAndFoldFaces
                }, faceID, foldFaceIDs, feature, colorGraphics, FoldSelector.Bends.UnBent);
            // The callback receives the FoldEventArgs unchanged.
            foldSelector.Select += (object s, FoldSelector.FoldEventArgs e) => { select(e); };
            return foldSelector;
        }

        /// <summary>
        /// Создает селектор входных данных для отгиба по ребру/ребрам
        /// </summary>
        public ISelector CreateForBendByEdges(SmSheetMetalFeature feature, IEnumerable<McObjectId> edgeID, IColorGraphics colorGraphics, Action<IEnumerable<McObjectId>> select)
        {
            // Unlike CreateForEdge, the inner selector takes sketch entities and external profile
            // geometry instead of edges, but the wrapper is the same EdgeSelector.
            var foldSelector = new EdgeSelector(
                new ObjectSelector(EntityGeomType.sketchEntities | EntityGeomType.GT_ProfileExternal)
                {
                    HintConsole = Strings.console_SelectEdge
                }, feature, edgeID, colorGraphics);
            foldSelector.Select += (object s, IEnumerable<McObjectId> e) => { select(e); };
            return foldSelector;
        }

        /// <summary>
        /// Создает селектор входных данных для разгиба
        /// </summary>
        public ISelector CreateForUnBend(McObjectId faceID, IEnumerable<McObjectId> foldFaceIDs, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<FoldSelector.FoldEventArgs> select)
        {
            // Bends.Bent is what sets this apart from the bend selector built by CreateForBend.
            var foldSelector = new FoldSelector(
                new ObjectSelector((EntityGeomType.Face | EntityGeomType.solidEntities | EntityGeomType.solidEntities))
                {
                    HintConsole = Strings.console_fixedFaceAndFoldFaces
                }, faceID, foldFaceIDs, feature, colorGraphics, FoldSelector.Bends.Bent);
            foldSelector.Select += (object s, FoldSelector.FoldEventArgs e) => { select(e); };
            return foldSelector;
        }

        /// <summary>
        /// Создает селектор входных данных для совместного гиба
        /// </summary>
        public ISelector CreateForJointBend(McObjectId sketchId, List<McObjectId> sequenceEdgeIDs, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<JointBendSelector.JointBendEventArgs> select)
        {
            // The inner selector accepts faces and sketch entities, and no HintConsole is set on
            // it here. sequenceEdgeIDs passes the current edge sequence.
            var jointBendSelector = new JointBendSelector(
                new ObjectSelector(EntityGeomType.Face | EntityGeomType.sketchEntities), 
                sketchId, sequenceEdgeIDs, feature, colorGraphics);
            jointBendSelector.Select += (object s, JointBendSelector.JointBendEventArgs e) => { select(e); };
            return jointBendSelector;
        }

        /// <summary>
        /// Создает селектор для ребра
        /// </summary>
        public ISelector CreateForRib(McObjectId edgeBendID, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<McObjectId> select)
        {
            // Only edges are accepted; edgeBendID is the edge already chosen.
            var selector = new RibSelector(
                new ObjectSelector(EntityGeomType.Edge)
                {
                    HintConsole = Strings.console_selectBendEdge
                }, edgeBendID, feature, colorGraphics);
            selector.Select += (object s, McObjectId e) => { select(e); };
            return selector;
        }

        /// <summary>
        /// Создает селектор для построения СПО по линейчатой поверхности
        /// </summary>
        public RuledContourSelector CreateForRuled(McObjectId profileID, SmSheetMetalFeature feature, ProfileCache profileCache, Action<McObjectId> selectProfileID)
        {
            // ProfileType is not set here, unlike CreateForSheetSolid, so the ProfileSelector
            // keeps whatever it starts with.
            var ruledContourSelector = new RuledContourSelector(
                new ProfileSelector(false, EntityGeomType.sketchEntities | EntityGeomType.GT_ProfileExternal)
                {
                    HintConsole = Strings.console_Specify2DSketch,
                    Profile = profileID.GetObjectOfType<SketchProfile>(),                    
                }, feature, profileCache
                );

            // A null profile is mapped to McObjectId.Null, so the callback always gets an id and
            // can detect a cleared selection.
            ruledContourSelector.Select += (object s, SketchProfile e) => { McObjectId profileId_ = e == null ? McObjectId.Null : e.ID; selectProfileID(profileId_); };

            return ruledContourSelector;
        }

        /// <summary>
        /// The bead selector accepts sketch entities only and starts from sketchID.
        /// </summary>
        public ISelector CreateForBead(McObjectId sketchID, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<McObjectId> select)
        {
            var beadSelector = new SketchSelector(
                new ObjectSelector(EntityGeomType.sketchEntities)
                {
                    HintConsole = Strings.console_Specify2DSketch
                }, sketchID, feature, colorGraphics);
            beadSelector.Select += (object s, McObjectId e) => { select(e); };
            return beadSelector;
        }

        /// <summary>
        /// Создает селектор для штор(жалюзи)
        /// </summary>
        public ISelector CreateForJalousie(McObjectId sketchID, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<McObjectId> select)
        {
            // Same SketchSelector as the bead, but the inner mask is Edge. SketchSelector's mouse
            // filter checks each sketch's geometry against the inner selector's GeometryType, so
            // this mask decides which sketches qualify.
            var jalousieSelector = new SketchSelector(
                new ObjectSelector(EntityGeomType.Edge)
                {
                    HintConsole = Strings.console_Specify2DSketch
                }, sketchID, feature, colorGraphics);
            jalousieSelector.Select += (object s, McObjectId e) => { select(e); };
            return jalousieSelector;
        }

        /// <summary>
        /// Создает селектор поверхности для линейчатого гиба
        /// </summary>
        public ISelector CreateSurfaceSelectorForRuled(McObjectId faceID, SmSheetMetalFeature feature, IColorGraphics colorGraphics, Action<McObjectId> select)
        {
            // Only surface entities pass here, and SurfaceSelector's own filter also rejects
            // anything that is not a face.
            var selector = new SurfaceSelector(
                new ObjectSelector(EntityGeomType.kSurfaceEntities)
                {
                    HintConsole = Strings.console_selectSurface
                }, faceID, feature, colorGraphics);
            // The callback gets the id of the picked face.
            selector.Select += (object s, McObjectId e) => { select(e); };
            return selector;
        }
    }
}
