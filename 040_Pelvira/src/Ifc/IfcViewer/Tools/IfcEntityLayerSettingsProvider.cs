using System.Collections.Generic;
using System.Linq;
using Pelvira.AplicationServices;
using Xbim.Common.Metadata;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// Provides PelviRa layer name for a given *IFC entity.
    /// </summary>
    internal class IfcEntityLayerSettingsProvider : IIfcEntityLayerProvider
    {
        private Dictionary<string, string> _layerNamesMap;
        private string _defaultLayerName;

        /// <summary>
        /// Read once per provider instance; a setting changed after first use is not seen by this
        /// instance.
        /// </summary>
        private string DefaultLayerName
        {
            get
            {
                if (_defaultLayerName == null)
                {
                    _defaultLayerName = McParamManager.GetStringParam(282527);
                }

                return _defaultLayerName;
            }
        }

        /// <summary>
        /// Built on first use. Keys are exact, case-sensitive IFC type names.
        /// </summary>
        private Dictionary<string, string> LayerNameMap
        {
            get
            {
                if (_layerNamesMap == null)
                {
                    _layerNamesMap = new Dictionary<string, string>
                                         {
                                             {"IfcWall", McParamManager.GetStringParam(282501)},
                                             {"IfcCurtainWall", McParamManager.GetStringParam(282502)},
                                             {"IfcFeatureElement", McParamManager.GetStringParam(282503)},
                                             {"IfcDoor", McParamManager.GetStringParam(282504)},
                                             {"IfcWindow", McParamManager.GetStringParam(282505)},
                                             {"IfcColumn", McParamManager.GetStringParam(282506)},
                                             {"IfcSlab", McParamManager.GetStringParam(282507)},
                                             {"IfcStair", McParamManager.GetStringParam(282508)},
                                             {"IfcStairFlight", McParamManager.GetStringParam(282509)},
                                             {"IfcRamp", McParamManager.GetStringParam(282510)},
                                             {"IfcRampFlight", McParamManager.GetStringParam(282511)},
                                             {"IfcSpace", McParamManager.GetStringParam(282512)}
                                         };
                }

                return _layerNamesMap;
            }
        }

        /// <summary>
        /// Provides string value of layer that is to be used for a given IFC type <paramref name="ifcType"/>.
        /// This layer name is determined by the application settings that map IFC entity types to PelviRa layers.
        /// </summary>
        /// <param name="ifcType">IFC type for which a layer should be provided.</param>
        /// <returns>The layer name mapped to the type or its nearest mapped supertype; the default layer name otherwise.</returns>
        public string ProvideLayer(ExpressType ifcType)
        {
            // Takes the first type yielded by IfcTypeAscender whose Name is a map key. If no type
            // matches, the default layer is used.
            var type = new IfcTypeAscender(ifcType).FirstOrDefault(t => LayerNameMap.ContainsKey(t.Name));
            if (type == null)
            {
                return DefaultLayerName;
            }

            return LayerNameMap[type.Name];
        }
    }
}
