using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Pelvira.AplicationServices;
using SimpleBim;
using Xbim.Common.Geometry;
using Xbim.Common.Metadata;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// Provides <see cref="Color"/> and transparency information for shape instances of IFC entities.
    /// </summary>
    internal class IfcEntityStyleSettingsProvider : IIfcEntityStyleProvider
    {
        private Dictionary<string, Color> _colorMap;
        private Color? _defaultColor;
        private readonly ExpressMetaData _expressMetaData;

        /// <summary>
        /// expressMetaData may be null; GetIfcTypeOf then always yields null.
        /// </summary>
        public IfcEntityStyleSettingsProvider(ExpressMetaData expressMetaData)
        {
            _expressMetaData = expressMetaData;
        }

        /// <summary>
        /// Nullable marks "not yet read", so the setting is fetched once per instance.
        /// </summary>
        private Color DefaultColor
        {
            get
            {
                if (!_defaultColor.HasValue)
                {
                    _defaultColor = McParamManager.GetColorParam(282426);
                }

                return _defaultColor.Value;
            }
        }

        /// <summary>
        /// Built on first use and then kept for the life of this instance; the keys are
        /// case-sensitive type names.
        /// </summary>
        private Dictionary<string, Color> ColorMap
        {
            get
            {
                if (_colorMap == null)
                {
                    _colorMap = new Dictionary<string, Color>
                                    {
                                        {"IfcWall", McParamManager.GetColorParam(282401)},
                                        {"IfcCurtainWall", McParamManager.GetColorParam(282402)},
                                        {"IfcFeatureElement", McParamManager.GetColorParam(282403)},
                                        {"IfcDoor", McParamManager.GetColorParam(282404)},
                                        {"IfcWindow", McParamManager.GetColorParam(282405)},
                                        {"IfcColumn", McParamManager.GetColorParam(282406)},
                                        {"IfcSlab", McParamManager.GetColorParam(282407)},
                                        {"IfcRoof", McParamManager.GetColorParam(282408)},
                                        {"IfcFooting", McParamManager.GetColorParam(282409)},
                                        {"IfcPlate", McParamManager.GetColorParam(282410)},
                                        {"IfcBeam", McParamManager.GetColorParam(282411)},
                                        {"IfcPile", McParamManager.GetColorParam(282412)},
                                        {"IfcMember", McParamManager.GetColorParam(282413)},
                                        {"IfcStair", McParamManager.GetColorParam(282414)},
                                        {"IfcStairFlight", McParamManager.GetColorParam(282415)},
                                        {"IfcRamp", McParamManager.GetColorParam(282416)},
                                        {"IfcRampFlight", McParamManager.GetColorParam(282417)},
                                        {"IfcRailing", McParamManager.GetColorParam(282418)},
                                        {"IfcCovering", McParamManager.GetColorParam(282419)},
                                        {"IfcSpace", McParamManager.GetColorParam(282420)},
                                        {"IfcSite", McParamManager.GetColorParam(282421)},
                                        {"IfcFurnishingElement", McParamManager.GetColorParam(282422)},
                                        {"IfcElectricalElement", McParamManager.GetColorParam(282423)},
                                        {"IfcDistributionElement", McParamManager.GetColorParam(282424)},
                                        {"IfcProxy", McParamManager.GetColorParam(282425)}
                                    };
                }

                return _colorMap;
            }
        }

        /// <summary>
        /// Provides a <see cref="Color"/>, associated with the IFC type of a given <paramref name="instance"/>.
        /// </summary>
        /// <param name="instance">Shape instance whose color is being provided.</param>
        /// <param name="ifcObject">Material element of the object.</param>
        /// <returns>A <see cref="Color"/> instance, associated with the type of <paramref name="instance"/>.
        /// When there is no distinct color for the given object, a default color shall be provided.</returns>
        public Color ProvideColor(XbimShapeInstance instance, MaterialElement ifcObject)
        {
            // Same lookup rule as for layers: the first type yielded by IfcTypeAscender that has a
            // map entry decides the colour.
            var type = new IfcTypeAscender(GetIfcTypeOf(instance)).FirstOrDefault(t => ColorMap.ContainsKey(t.Name));
            if (type == null)
            {
                return DefaultColor;
            }

            return ColorMap[type.Name];
        }

        /// <summary>
        /// Provides transparency value from [0.0 to 1.0] interval, associated with the IFC type of a given <paramref name="instance"/>.
        /// </summary>
        /// <param name="instance">Shape instance whose transparency value is being provided.</param>
        /// <param name="ifcObject">Material element of the object.</param>
        /// <returns>A transparency value for the given <paramref name="instance"/>. Transparency value lies in range of [0.0; 1.0] interval.</returns>
        public double ProvideTransparency(XbimShapeInstance instance, MaterialElement ifcObject)
        {
            // 0.0 is the default for every type not listed below and for a missing type. Matching
            // uses the exact type name with no supertype walk, so a subtype of IfcWindow gets 0.0.
            double transparency = 0.0;
            var ifcType = GetIfcTypeOf(instance);
            if (ifcType != null)
            {
                switch (ifcType.Name)
                {
                    case "IfcSpace":
                    case "IfcOpeningElement":
                        transparency = 0.9;
                        break;
                    case "IfcWindow":
                        transparency = 0.5;
                        break;
                    case "IfcFurnishingElement":
                        transparency = 0.3;
                        break;
                }
            }
            return transparency;
        }

        private ExpressType GetIfcTypeOf(XbimShapeInstance instance)
        {
            if (_expressMetaData == null)
            {
                // Without metadata no type is resolved, so transparency stays 0.0.
                return null;
            }

            // instance must not be null.
            return _expressMetaData.ExpressType(instance.IfcTypeId);
        }
    }
}
