/*
 * Builds the dialog contents for editing a jog feature: toggle, enum, numeric and variable-backed
 * fields bound to properties of the SmJog object, followed by a fold-line selector. The
 * constructor prepares the selector once and gives it a callback that writes the chosen profile
 * back to the feature. CreateUIElements wraps that same selector in a fresh element list on each
 * call. Fields bind through lambdas, so they read and write the live feature rather than a
 * snapshot. GetViewModel produces the window model that the element builder fills.
 */
using VelleVel.Resources;
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.Mc3D;
using static Pelvira.Mc3D.Service;
using System;
using System.Collections.Generic;

namespace VelleVel
{
  class SmJogEditor : IEditor
  {
    private readonly SmJog m_feature;
    /// <summary>
    /// Static, so one setting governs every jog editor in the process. When it is false, the
    /// segment-length toggle and its three release fields are left out of the list altogether
    /// rather than merely hidden.
    /// </summary>
    private static bool s_AllowCreationUsingLineSegLength = true;
    private readonly CLIDispatcher m_cLIDispatcher;
    private ISelector m_foldLineSelector;

    public SmJogEditor(SmJog feature, CLIDispatcher cLIDispatcher,
      IColorGraphics colorGraphics,
      ProfileCache profileCache,
      SelectorFactory selectorFactory)
    {
      m_feature = feature;
      m_cLIDispatcher = cLIDispatcher;

      // The callback copies only the profile ID back to the feature and triggers no further
      // refresh from here.
      m_foldLineSelector = selectorFactory.CreateForFoldLine(
        m_feature.ProfileID, m_feature.FoldFacesIDs, m_feature, profileCache,
        colorGraphics,
        (e) => { m_feature.ProfileID = e.ProfileID; });
    }

    public IEnumerable<IUiElementInfo> CreateUIElements()
    {
      // A new list is built on each call, and the order of the Add calls is the order in which the
      // fields are returned.
      var elements = new List<IUiElementInfo>();

      elements.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection)
        .SetLocalName(Strings.param_Side)
        .SetIdCommand(VelleVel.CommandIDs.recordGroup_Normal)
        .Build());

      elements.Add(EnumElement.Create(m_feature.Angle, () => m_feature.Angle.AngleType)
        .SetLocalName(Strings.param_angleType)
        .SetIdCommand(VelleVel.CommandIDs.EqualFoldAngle)
        .Build());

      // The angle value lives on the Angle sub-object, so that object is passed as the target. The
      // variable ID is read through a delegate when needed, which picks up an ID assigned after
      // construction.
      var varElement = new VariableElement(m_feature, m_feature.Angle,
        () => { return m_feature.m_idVarAngle; }, 
        Util.GetNameOf(() => m_feature.Angle.Degree),
        VelleVel.CommandIDs.VariableAngle, Strings.param_Angle
      );
      // Angle is capped at 360 with a fine comparison tolerance, and no minimum is set here.
      varElement.Tolerance = 5.729577951308232e-05;
      varElement.MaxValue = 360;
      elements.Add(varElement);
      
      elements.Add(EnumElement.Create(m_feature.Radius, () => m_feature.Radius.RadiusType)
        .SetLocalName(Strings.param_radiusType)
        .SetIdCommand(CommandIDs.JogFoldRadius)
        .Build());

      var varElementLength = new VariableElement(m_feature, m_feature.Radius,
        () => { return m_feature.m_idVarRadius; },
        Util.GetNameOf(() => m_feature.Radius.Length),
        VelleVel.CommandIDs.VariableRadius, Strings.param_Radius);
      // Radius must be at least 0.0002, and no upper limit is set.
      varElementLength.MinValue = 0.0002;
      
      elements.Add(varElementLength);

      elements.Add(
        EnumElement.Create(m_feature, () => m_feature.DisplacementType)
          .SetLocalName(Strings.param_displacementType)
          .SetIdCommand(CommandIDs.DisplacementTypeOption)
          .Build());

      elements.Add(
        EnumElement.Create(m_feature, () => m_feature.HeightType)
          .SetLocalName(Strings.param_heightType)
          .SetIdCommand(CommandIDs.HeightTypeOption)
          .Build());

      // Elevation sits directly on the feature, so this overload takes no sub-object.
      var varElementElevation = new VariableElement(m_feature,
        () => { return m_feature.m_idVarElevation; },
        Util.GetNameOf(() => m_feature.Elevation),
        VelleVel.CommandIDs.VariableElevation, Strings.param_Elevation);
      elements.Add(varElementElevation);

      elements.Add(BoolElement.Create(m_feature, () => m_feature.AddedMaterial)
        .SetLocalName(Strings.param_MaterialAddingMode)
        .SetIdCommand(VelleVel.CommandIDs.MaterialAdd)
        .Build());
      
      elements.Add(EnumElement.Create(m_feature, () => m_feature.ReleaseType)
        .SetLocalName(Strings.param_ReleaseType)
        .SetIdCommand(CommandIDs.ReleaseTypeOption)
        .Build());

      // Coefficient may not exceed 1.0 and is compared with a tolerance of 0.0001.
      elements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient)
        .SetLocalName(Strings.param_Coefficient)
        .SetTolerance(0.0001)
        .SetMaxValue(1.0)
        .SetIdCommand(VelleVel.CommandIDs.Coefficient)
        .Build());

      if (s_AllowCreationUsingLineSegLength)
      {
        elements.Add(BoolElement.Create(m_feature, () => m_feature.IsBySegmentLength)
          .SetLocalName(Strings.param_shortSeg)
          .SetIdCommand(CommandIDs.JogBySegmentLength)
          .Build());

        // The three release fields share one visibility delegate, so they appear only while
        // IsBySegmentLength is true. Because the delegate reads the feature when invoked, clearing
        // the toggle hides them without rebuilding the list.
        elements.Add(BoolElement.Create(m_feature, () => m_feature.IsGapRound)
          .SetLocalName(Strings.param_roundedFoldRelease)
          .SetIdCommand(CommandIDs.IsGapRound)
          .SetCategory(Strings.category_freeing)
          .SetVisibility(() => m_feature.IsBySegmentLength)
          .Build());

        elements.Add(NumberElement.Create(m_feature, () => m_feature.GapDepth)
          .SetLocalName(Strings.param_depthSlot)
          .SetTolerance(Service.dTol3d)
          .SetIdCommand(CommandIDs.GapDepth)
          .SetCategory(Strings.category_freeing)
          .SetVisibility(() => m_feature.IsBySegmentLength)
          .Build());

        elements.Add(NumberElement.Create(m_feature, () => m_feature.GapWidth)
          .SetLocalName(Strings.param_widthSlot)
          .SetTolerance(Service.dTol3d)
          .SetIdCommand(CommandIDs.GapWidth)
          .SetCategory(Strings.category_freeing)
          .SetVisibility(() => m_feature.IsBySegmentLength)
          .Build());
      }

      // The selector element comes last and reuses the constructor's selector, so its callback
      // stays the same across rebuilt lists.
      elements.Add(SelectorElement.Create(m_foldLineSelector, m_cLIDispatcher)
        .SetLocalName(Strings.selector_facesAndFoldline)
        .SetIdCommand(VelleVel.CommandIDs.FixedFaceAndFoldline)
        .Build());

      return elements;
    }

    public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
    {
      // Creates a new view model per call with the jog title, the identifiers "SmJogDialog" and
      // "SM_JOG_HELP", and an empty final string.
      return new SolidFeatureWindowViewModel(elementsBuilder, 320, 500,
        DialogStrings.title_jog, "SmJogDialog", "SM_JOG_HELP", String.Empty);
    }
  }
}
