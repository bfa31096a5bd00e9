/*
 * Extends IFeatureElements with adding elements, refreshing their state and checking model
 * validity.
 */
using System.Collections.Generic;

namespace VelleVel
{
    internal interface IElementsBuilder : IFeatureElements
    {
        void UpdateStateElements();
        void Add(IUiElementInfo element);
        void AddRange(IEnumerable<IUiElementInfo> uiElementInfos);
        bool IsValidModel();
    }

}
