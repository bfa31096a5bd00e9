/*
 * Builds the dialog contents for a joint-bend feature, where the visibility of most fields depends
 * on how many edges are selected, the construction type and the direction mode. The constructor
 * creates a selector whose callback copies the chosen sketch and edge sequence into the feature
 * and then asks the dispatcher to refresh variables. CreateUIElements adds fields in display order
 * and attaches visibility delegates that read the feature when they are evaluated, so a change of
 * selection or mode shows and hides groups without rebuilding the list. Closing-corner fields come
 * from a helper factory in three groups, each with its own condition.
 */
using VelleVel.Resources;
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.Mc3D;
using static Pelvira.Mc3D.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
  class SmJointBendEditor : IEditor
  {
    private readonly SmJointBend m_feature;
    private readonly CLIDispatcher m_cLIDispatcher;
    private readonly ISelector m_jointBendSelector;

    public SmJointBendEditor(SmJointBend feature, CLIDispatcher cLIDispatcher,
      IColorGraphics colorGraphics, SelectorFactory selectorFactory)
    {
      m_feature = feature;
      m_cLIDispatcher = cLIDispatcher;
      m_jointBendSelector = selectorFactory.CreateForJointBend(
        m_feature.SketchID, m_feature.SequenceEdgesIDs, m_feature,
        colorGraphics,
        (e) =>
        {
          // ToList copies the edge IDs, so the feature holds its own list. The sketch ID is taken
          // from the event's ProfileID.
          m_feature.SequenceEdgesIDs = e.SequenceEdgesIDs.ToList();
          m_feature.SketchID = e.ProfileID;
          // This runs after both feature fields are set, so listeners see the new selection. The
          // null-conditional call skips it when no handler is attached.
          m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
        });
    }

    public IEnumerable<IUiElementInfo> CreateUIElements()
    {
      List<IUiElementInfo> elements = new List<IUiElementInfo>();

      // The construction method can be chosen only when exactly one edge is selected. With zero
      // edges or several edges the field is hidden.
      elements.Add(EnumElement
        .Create(m_feature, () => m_feature.ConstructionType)
        .SetLocalName(Strings.param_methodBuildJointBend)
        .SetIdCommand(VelleVel.CommandIDs.BuildMethodOption)
        .SetVisibility(() => m_feature.SequenceEdgesIDs.Count == 1)
        .Build());

      // Direction options matter only for the DirectionAndDistance construction, so the field is
      // hidden for every other construction type.
      elements.Add(EnumElement
        .Create(m_feature, () => m_feature.DirectionBuildType)
        .SetLocalName(Strings.param_directionBuild)
        .SetIdCommand(VelleVel.CommandIDs.DirDistOptions)
        .SetVisibility(() => m_feature.ConstructionType ==
          SheetSolidJointConstructionType.DirectionAndDistance)
        .Build());

      elements.Add(EnumElement
        .Create(m_feature.Radius, () => m_feature.Radius.RadiusType)
        .SetLocalName(Strings.param_radiusType)
        .SetIdCommand(CommandIDs.JogFoldRadius)
        .Build());

      VariableElement varElementLength = new VariableElement(m_feature, m_feature.Radius,
        () => { return m_feature.m_idVarRadius; },
        Util.GetNameOf(() => m_feature.Radius.Length),
        VelleVel.CommandIDs.VariableRadius,
        Strings.param_Radius);
      // Radius must be at least 0.0002, and no upper limit is set here.
      varElementLength.MinValue = 0.0002;
      elements.Add(varElementLength);

      elements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient)
        .SetLocalName(Strings.param_Coefficient)
        .SetIdCommand(VelleVel.CommandIDs.Coefficient)
        .SetTolerance(0.0001)
        .SetMaxValue(1.0)
        .Build());

      // The middle closing-corner fields need a sketch-based build with two or more edges. For
      // example, Sketch with three edges passes, while Sketch with one edge or any other
      // construction fails.
      Func<bool> conditionClosingCorner = () => m_feature.ConstructionType ==
        SheetSolidJointConstructionType.Sketch &&
        m_feature.SequenceEdgesIDs.Count >1;

      // The end fields show for any construction other than DirectionAndDistance. Within
      // DirectionAndDistance they show only when the direction is FromSecondEdge.
      Func<bool> conditionClosingCornerDistBegin = () => m_feature.ConstructionType !=
        SheetSolidJointConstructionType.DirectionAndDistance ||
        m_feature.DirectionBuildType == SheetSolidJointDirectionBuildType.FromSecondEdge;

      var closingCornerElements = new ClosingCornerElenementFactory(m_feature);

      // The begin fields are always visible, so their condition is constant.
      foreach (var e in closingCornerElements.CreateBegin(() => true))
      {
        elements.Add(e);
      }

      foreach (var e in
        closingCornerElements.CreateMiddle(conditionClosingCorner))
      {
        elements.Add(e);
      }

      foreach (var e in
        closingCornerElements.CreateEnd(conditionClosingCornerDistBegin))
      {
        elements.Add(e);
      }

      // Release type has no visibility delegate and shows in every mode.
      elements.Add(EnumElement.Create(m_feature,
        () => m_feature.ReleaseType)
        .SetLocalName(Strings.param_ReleaseType)
        .SetIdCommand(CommandIDs.ReleaseTypeOption)
        .SetCategory(Strings.category_freeing)
        .Build());

      // This is the exact negation of conditionClosingCorner, so the bend-release group and the
      // middle closing-corner group never show together. Sketch with three edges shows the
      // closing-corner fields and hides this group, while Sketch with one edge does the reverse.
      Func<bool> conditionBendGroup = () =>
        m_feature.ConstructionType != SheetSolidJointConstructionType.Sketch ||
        !(m_feature.SequenceEdgesIDs.Count > 1);

      // The detail fields also require the release to be allowed. Switching Allow off hides them,
      // while the Allow toggle itself stays visible under conditionBendGroup alone.
      Func<bool> conditionBendRelease = () => 
        conditionBendGroup() && m_feature.BendRelease.Allow;

      elements.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.Allow)
        .SetLocalName(Strings.param_bendRelease)
        .SetIdCommand(VelleVel.CommandIDs.RelieveFold)
        .SetVisibility(conditionBendGroup)
        .SetCategory(Strings.category_freeing)
        .Build());

      elements.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.RoundedFoldRelease)
        .SetLocalName(Strings.param_roundedFoldRelease)
        .SetIdCommand(VelleVel.CommandIDs.IsGapRound)
        .SetVisibility(conditionBendRelease)
        .SetCategory(Strings.category_freeing)
        .Build());

      elements.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.WidthSlot)
        .SetLocalName(Strings.param_widthSlot)
        .SetTolerance(Service.dTol3d)
        .SetIdCommand(CommandIDs.GapWidth)
        .SetVisibility(conditionBendRelease)
        .SetCategory(Strings.category_freeing)
        .Build());

      elements.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.DepthSlot)
        .SetLocalName(Strings.param_depthSlot)
        .SetTolerance(Service.dTol3d)
        .SetIdCommand(CommandIDs.GapDepth)
        .SetVisibility(conditionBendRelease)
        .SetCategory(Strings.category_freeing)
        .Build());

      elements.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.IncludeBendWidth)
        .SetLocalName(Strings.param_includeBendWidth)
        .SetIdCommand(VelleVel.CommandIDs.CountBendWidth)
        .SetVisibility(conditionBendRelease)
        .SetCategory(Strings.category_freeing)
        .Build());

      // The start distance appears in DirectionAndDistance for FromFirstEdge, FromBothEdges and
      // FromFace. The end distance below covers FromSecondEdge and FromBothEdges. So FromBothEdges
      // shows both distances, and FromFace shows only the start.
      elements.Add(NumberElement.Create(m_feature, () => m_feature.DistanceBegin)
        .SetLocalName(Strings.param_distanceBegin)
        .SetTolerance(Service.dTol3d)
        .SetIdCommand(CommandIDs.DistanceInitial)
        .SetVisibility(() => (m_feature.DirectionBuildType ==
          SheetSolidJointDirectionBuildType.FromFirstEdge ||
          m_feature.DirectionBuildType ==
          SheetSolidJointDirectionBuildType.FromBothEdges||
          m_feature.DirectionBuildType ==
          SheetSolidJointDirectionBuildType.FromFace) &&
          m_feature.ConstructionType ==
          SheetSolidJointConstructionType.DirectionAndDistance)
        .Build());

      elements.Add(NumberElement.Create(m_feature, () => m_feature.DistanceEnd)
        .SetLocalName(Strings.param_distanceEnd)
        .SetTolerance(Service.dTol3d)
        .SetIdCommand(VelleVel.CommandIDs.DistanceEnd)
        .SetVisibility(() => (m_feature.DirectionBuildType ==
          SheetSolidJointDirectionBuildType.FromSecondEdge ||
          m_feature.DirectionBuildType ==
          SheetSolidJointDirectionBuildType.FromBothEdges) &&
          m_feature.ConstructionType ==
          SheetSolidJointConstructionType.DirectionAndDistance)
        .Build());

      // The selector comes last and reuses the constructor's instance together with its callback.
      elements.Add(SelectorElement.Create(m_jointBendSelector, m_cLIDispatcher)
        .SetLocalName(Strings.selector_Sketch_and_Edge)
        .SetIdCommand(VelleVel.CommandIDs.SketchAndLineOr3DCurves)
        .Build());

      return elements;
    }

    public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
    {
      // Creates a new view model per call with the joint-bend title, fixed identifiers, an empty
      // string and a trailing true flag.
      return new SolidFeatureWindowViewModel(elementsBuilder, 300, 820,
        DialogStrings.title_jointBend, "SmJointBendDialog", "SM_JOINTBEND_HELP", String.Empty, true);
    }
  }
}
