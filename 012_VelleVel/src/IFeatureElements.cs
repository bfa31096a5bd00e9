/*
 * Gives a sheet metal feature together with its UI element descriptions.
 */
using System.Collections.Generic;

namespace VelleVel
{
    public interface IFeatureElements
    {
        SmSheetMetalFeature SheetMetalFeature { get; }
        IEnumerable<IUiElementInfo> UiElementsInfo { get; }
    }
}
