/*
 * Builds the reamer dialog from three elements produced lazily by an iterator: an unbend toggle, a
 * separate-body toggle and a fixed-face selector. GetViewModel stores the view model it creates.
 * The selector callback later uses that stored model to find the separate-body element by its
 * local name and refresh its state.
 */
using System.Collections.Generic;
using Pelvira;
using Pelvira.Mc3D;
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Resources = VelleVel.Resources;

namespace VelleVel
{
  class SmReamerEditor : IEditor
  {
    private readonly SmReamer m_feature;
    private readonly CLIDispatcher m_cLIDispatcher;
    private readonly ISelector m_fixedFaceSelector;
    private SolidFeatureWindowViewModel m_viewModel;

    public SmReamerEditor(SmReamer feature,
      CLIDispatcher cLIDispatcher,
      IColorGraphics colorGraphics,
      SelectorFactory selectorFactory)
    {
      m_feature = feature;
      m_cLIDispatcher = cLIDispatcher;
      
      // The callback reads m_viewModel, so GetViewModel must have run before any face is selected.
      // If no parameter carries the separate-body name, the null-conditional call skips the
      // refresh.
      m_fixedFaceSelector = selectorFactory.CreateForReamer(m_feature.FaceID, m_feature,
        colorGraphics,
        (e) =>
        {
          m_feature.FaceID = e;
          var element = m_viewModel.Parameters.Find(
            param => param.LocalName == Resources.Strings.param_SeparateBody);
          element?.UpdateState();
        });
    }

    public IEnumerable<IUiElementInfo> CreateUIElements()
    {
      // Because this method is an iterator, new elements are created each time the sequence is
      // enumerated, not when the method is called.
      yield return BoolElement.Create(m_feature, () => m_feature.IsUnbended)
        .SetLocalName(Resources.Strings.param_Unbended)
        .SetIdCommand(CommandIDs.Unbended)
        .Build();
      
      yield return BoolElement.Create(m_feature, () => m_feature.IsBuildToSeparatePart)
        .SetLocalName(Resources.Strings.param_SeparateBody)
        .SetIdCommand(CommandIDs.BuildToSeparatePart)
        .SetVisibility(()=> m_feature.IsUnbended && !m_feature.PartHasSeparateBodyFlattenFeature)
        .Build();

      yield return SelectorElement.Create(m_fixedFaceSelector, m_cLIDispatcher)
        .SetLocalName(Resources.Strings.selector_fixedFace)
        .SetIdCommand(CommandIDs.FixedFace)
        .Build();
    }

    public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
    {
      m_viewModel = new SolidFeatureWindowViewModel(elementsBuilder, 300, 250,
        Resources.DialogStrings.title_reamer,
        "SmReamerDialog", "SM_REAMER_HELP", "");

      return m_viewModel;
    }
  }
}
