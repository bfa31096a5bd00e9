/*
 * Offers debug-only toggles that color parts of a sheet metal feature, each through its own
 * IColorGraphics prepared in the constructor: overlapping faces in yellow at 0.2 transparency,
 * overlapping edges in brown, and bend faces in blue. CreateUIElements yields bool UI elements
 * bound to the two toggle properties, and only in debug mode. Setting a toggle marks the feature's
 * geometry changed, rebuilds it, points the colorizer at the relevant object IDs and shows or
 * hides it. Dispose releases all three colorizers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace VelleVel
{
    internal class DebugEditor : IDisposable
    {
        public DebugEditor(SmSheetMetalFeature feature, DialogConfiguration dialogConfiguration,
            IColorGraphics colorOverlapFaces, IColorGraphics colorOverlapEdges, IColorGraphics colorBends)
        {
            m_feature = feature;
            m_dialogConfiguration = dialogConfiguration;

            m_colorOverlapEdges = colorOverlapEdges;
            m_colorOverlapEdges.Color = Color.Brown;
            m_colorOverlapEdges.Transparency = 0;

            m_colorOverlapFaces = colorOverlapFaces;
            m_colorOverlapFaces.Color = Color.Yellow;
            m_colorOverlapFaces.Transparency = 0.2;

            m_colorBends = colorBends;
            m_colorBends.Color = Color.Blue;
        }

        public bool HighlinghtOverlapGeometry
        {
            get => m_highlinghtOverlapGeometry;
            set
            {
                // Assigning the current state again is ignored, so it causes no rebuild and no
                // recoloring.
                if (m_highlinghtOverlapGeometry != value)
                {
                    m_highlinghtOverlapGeometry = value;
                    // The rebuild comes before the overlapping IDs are queried, so the coloring
                    // works on the rebuilt geometry.
                    m_feature.GeomChanged = true;
                    m_feature.Rebuild();

                    var overlappingSolidGeom = m_feature as IOverlappingSolidFevs;

                    // These Where queries are lazy and are handed over inside lambdas, so they are
                    // evaluated whenever the colorizer calls them, not at this point.
                    var facesID = overlappingSolidGeom.OverlappingSolidFevIds.Where(x => x.IsFace);
                    m_colorOverlapFaces.UseObjects(() => facesID);

                    var edgesID = overlappingSolidGeom.OverlappingSolidFevIds.Where(x => x.IsEdge);
                    m_colorOverlapEdges.UseObjects(() => edgesID);

                    if (value)
                    {
                        m_colorOverlapFaces.Show();
                        m_colorOverlapEdges.Show();
                    }
                    else
                    {
                        m_colorOverlapFaces.Hide();
                        m_colorOverlapEdges.Hide();
                    }
                }
            }
        }

        public bool HighlightBends
        {
            get => m_highlightBends;
            set
            {
                if (m_highlightBends != value)
                {
                    m_highlightBends = value;

                    foreach (var bend in (m_feature as IBends).Bends)
                    {
                        m_colorBends.UseObjects(() => bend.AllFaceIDs);
                    }

                    if (value)
                    {
                        m_colorBends.Show();
                    }
                    else
                    {
                        m_colorBends.Hide();
                    }

                    // In this toggle the rebuild follows Show or Hide, the reverse of the order
                    // used by the overlap toggle.
                    m_feature.GeomChanged = true;
                    m_feature.Rebuild();
                }
            }
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            // This is an iterator, so the debug-mode check runs when the sequence is first
            // enumerated, not when the method is called.
            if (m_dialogConfiguration.IsDebugMode == false)
            {
                yield break;
            }

            // Each element is offered only if the feature implements the interface that its toggle
            // later casts to.
            if (m_feature is IOverlappingSolidFevs)
            {
                // Binds by property name; BoolElementBuilder throws if the named property is not
                // bool.
                yield return BoolElement.Create(this, () => HighlinghtOverlapGeometry)
                    .SetLocalName("=Debug Color overlap=")
                    .SetCategory("Debug")
                    .Build();
            }

            if (m_feature is IBends)
            {
                yield return BoolElement.Create(this, () => HighlightBends)
                    .SetLocalName("=Debug Highlight bends=")
                    .SetCategory("Debug")
                    .Build();
            }
        }

        public void Dispose()
        {
            m_colorBends.Dispose();
            m_colorOverlapFaces.Dispose();
            m_colorOverlapEdges.Dispose();
        }

        private readonly SmSheetMetalFeature m_feature;
        private readonly DialogConfiguration m_dialogConfiguration;
        private readonly IColorGraphics m_colorOverlapFaces;
        private readonly IColorGraphics m_colorOverlapEdges;
        private readonly IColorGraphics m_colorBends;
        private bool m_highlightBends;
        private bool m_highlinghtOverlapGeometry;
    }
}
