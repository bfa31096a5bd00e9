using System;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    /// <summary>
    /// Use for getArrayFeatureObjectList only
    /// </summary>
    public enum ArrayFeatureGetObjectListMode
    {
        /// <summary>
        /// Flags that for child solid return whole instead its childs. Default mode.
        /// </summary>
        WholeSolidsOnly = 1,

        /// <summary>
        /// Returns childs of whole solids instead theirs. Old mode. Solids not found.
        /// </summary>
        ChildrenForWholeSolids = 2,

        /// <summary>
        /// Return only features. Solids not found.
        /// </summary>
        FeaturesOnly = 4,

        /// <summary>
        /// All wholeSolids and their childrens. Features not found.
        /// </summary>
        WholeSolidsAndTheirChildren = (ChildrenForWholeSolids | WholeSolidsOnly),

        /// <summary>
        /// All wholeSolids and all features. All child solids are not found.
        /// </summary>
        WholeSolidsAndFeatures = (FeaturesOnly | WholeSolidsOnly),

        /// <summary>
        /// Flags that we need childs of childrens. Probably not work for older children of 1 nesting level.
        /// </summary>
        All = (FeaturesOnly | ChildrenForWholeSolids | WholeSolidsOnly),
        ResolveProxyCreators = 8
    }
}
