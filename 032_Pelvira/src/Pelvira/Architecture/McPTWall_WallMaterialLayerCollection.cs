using Pelvira.Geometry;

namespace Pelvira.Architecture
{
    public partial class McPTWall
    {
        private partial class WallMaterialLayerCollection : MaterialLayerCollectionBase, ICancelableMemberChange
        {

            private McPTWall owner;

            /// <summary>
            /// Always gives back a new object, so the collection never shares a layer with the
            /// caller.
            /// </summary>
            private WallMaterialLayer ConvertLayer(MaterialLayer layer)
            {
                var newLayer = layer as WallMaterialLayer;
                newLayer = newLayer == null ? new WallMaterialLayer(layer) : (WallMaterialLayer)newLayer.Clone();

                return newLayer;
            }

        }

        /// <summary>
        /// Выравнивание стены
        /// </summary>
        public enum WallJusttify
        {
            /// <summary>
            /// Выровнена по левой кромке
            /// </summary>
            Left,
            /// <summary>
            /// Выровнена по центру
            /// </summary>
            Center,
            /// <summary>
            /// Выровнена по правой кромке
            /// </summary>
            Right,
            /// <summary>
            /// Выровнена по базовой линии
            /// </summary>
            FromBaseLine
        }
    }
}
