/*
 * Editor contract that creates UI element descriptions and builds a window view model from an
 * elements builder.
 */
using System.Collections.Generic;
using VelleVel.UserInterface;


namespace VelleVel
{
    internal interface IEditor
    {
        IEnumerable<IUiElementInfo> CreateUIElements();

        SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder);
    }
}
