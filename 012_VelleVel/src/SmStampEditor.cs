/*
 * Builds the editing panel for a stamp feature. The constructor resolves the current sketch
 * profile and briefly changes visibility: the feature is suppressed and the profile and its sketch
 * are shown while a SketchContourSelector is created, then the profile and sketch are hidden and
 * the feature is unsuppressed. Selecting a contour writes the new ProfileID and asks the
 * dispatcher to refresh variables. The elements switch between open-stamp and closed-stamp options
 * through IsOpen.
 */
using VelleVel.Extensions;
using VelleVel.Selectors;
using Pelvira.Mc3D;
using System.Collections.Generic;
using VelleVel.UserInterface;
using Pelvira.UI.CLI;
using VelleVel.Resources;

namespace VelleVel
{
    class SmStampEditor : IEditor
    {
        public SmStampEditor(SmStamp feature, CLIDispatcher cLIDispatcher)
        {
            m_feature = feature;

            var sketchId = m_feature.ProfileID;

            // The profile is looked up only when ProfileID is set; otherwise m_profile stays null
            // and the selector is created with null.
            if (!sketchId.IsNull)
                m_profile = sketchId.GetObjectOfType<SketchProfile>();

            m_cLIDispatcher = cLIDispatcher;

            //Show only current sketch, hide any others sketch parts

            m_feature.SuppressNow();

            if (m_profile != null)
            {
                m_profile.ShowNow();
                m_profile.ParentSketch.ShowNow();
            }

            // The selector is created between the show and the hide steps, while the feature is
            // suppressed and the sketch is visible.
            m_profileSelector = new SketchContourSelector(m_profile, m_feature);

            if (m_profile != null)
            {
                // This reverses the earlier ShowNow calls, so after construction the profile and
                // sketch are hidden and the feature is unsuppressed.
                m_profile.HideNow();
                m_profile.ParentSketch.HideNow();
            }

            m_feature.UnsuppressNow();

            m_profileSelector.Select += (_, e) =>
                {
                    m_feature.ProfileID = e;
                    // The update callback is optional; if the dispatcher has none set, the
                    // null-conditional call skips it, and only ProfileID changes.
                    m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
                };
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            var UiElements = new List<IUiElementInfo>();

			// The boolean IsOpen is edited as a two-option radio group, where false is a closed
			// stamp and true is an open stamp.
			UiElements.Add(EnumElement.Create(m_feature, () => m_feature.IsOpen).
				  SetLocalName(Strings.param_typeOfStamping).
				  SetIdCommand(Commands.id_SheetOpenTypeFlag).
				  UseRadioButton().
				  UseData(new[]
				  {
					new DataInfo(Commands.enum_stampType_close, Strings.enum_stampType_close, false),
					new DataInfo(Commands.enum_stampType_open, Strings.enum_stampType_open, true),
				  }).
				  Build());

			// The closed-stamp height type and the open-stamp height type are mutually exclusive
			// on IsOpen, and both take their labels with the enum_Stamp_ prefix.
			UiElements.Add(EnumElement.Create(m_feature, () => m_feature.HeightType).
			  SetLocalName(Strings.param_heightType).
              SetPrefix("enum_Stamp_").
              SetVisibility(() => !m_feature.IsOpen).
			  SetIdCommand(Commands.id_SheetTypeHeight).
			  Build());

            UiElements.Add(EnumElement.Create(m_feature, () => m_feature.OpenStampHeightType).
              SetLocalName(Strings.param_openStampHeightType).
              SetPrefix("enum_Stamp_").
              SetVisibility(() => m_feature.IsOpen).
              SetIdCommand(Commands.id_openStampHeightType).
              Build());

            VariableElement elem = new VariableElement(m_feature,
				() => m_feature.m_idVarHeight,
				Pelvira.Util.GetNameOf(() => m_feature.Height),
				Commands.id_SheetHeight,
				Strings.param_Height);
			// Height must be at least 0.0001, so zero is rejected.
			elem.MinValue = 0.0001;
			UiElements.Add(elem);

			UiElements.Add(BoolElement.Create(m_feature, () => m_feature.IsWallInside).
				SetLocalName(Strings.param_wallInside).
				SetIdCommand(Commands.id_WallLocation).
				Build());


			// The reverse flag is also a radio pair, where false is outward and true is inward.
			UiElements.Add(EnumElement.Create(m_feature, () => m_feature.IsReversedDirection).
				SetLocalName(Strings.param_reverse).
				SetIdCommand(Commands.id_reverseNormal).
				UseRadioButton().
				UseData(new[]
				{
					new DataInfo(Commands.enum_stampType_outward, Strings.enum_stampType_outward, false),
					new DataInfo(Commands.enum_stampType_inward, Strings.enum_stampType_inward, true),
				}).
				Build());

			VariableElement elemAngle = new VariableElement(m_feature,
					() => m_feature.m_idVarAngle,
					Pelvira.Util.GetNameOf(() => m_feature.AngleSlope),
					Commands.id_SheetAngleSlope,
					Strings.param_Angle);
            elemAngle.Tolerance = 5.729577951308232e-05;
            // The slope angle has a maximum of 90 and no minimum set here.
            elemAngle.MaxValue = 90;
			UiElements.Add(elemAngle);

			VariableElement elemRadiusSketch = new VariableElement(m_feature,
					() => m_feature.m_idVarRadiusSketch,
					Pelvira.Util.GetNameOf(() => m_feature.SketchFilletRadius),
					Commands.id_smStampRadius,
					Strings.param_sketchFilletRadius);
			UiElements.Add(elemRadiusSketch);

			VariableElement elemRadiusBase = new VariableElement(m_feature,
					() => m_feature.m_idVarRadiusBase,
					Pelvira.Util.GetNameOf(() => m_feature.BaseFilletRadius),
					Commands.id_smStampRadiusBase,
					Strings.param_baseFilletRadius);
			UiElements.Add(elemRadiusBase);

			VariableElement elemRadiusBottom = new VariableElement(m_feature,
					() => m_feature.m_idVarRadiusBottom,
					Pelvira.Util.GetNameOf(() => m_feature.BottomFilletRadius),
					Commands.id_smStampRadiusBottom,
					Strings.param_bottomFilletRadius);
            // The bottom fillet radius applies only to closed stamps, so it is hidden when IsOpen
            // is true.
            elemRadiusBottom.DoCheckVisibility = () => !m_feature.IsOpen;
			UiElements.Add(elemRadiusBottom);

			UiElements.Add(SelectorElement.Create(m_profileSelector, m_cLIDispatcher).
				SetLocalName(Strings.selector_sketch).
				SetIdCommand(CommonCommands.sketchSelector).
				Build());

			return UiElements;
		
		}


		public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new SolidFeatureWindowViewModel(elementsBuilder, 350, 480,
                DialogStrings.title_stamp, "SmStampDialog",
                "SM_STAMP_HELP", string.Empty, false, SolidFeatureWindowViewModel.eWindowMinSize.eDefValueOrXAML);
        }

        #region data
        readonly SmStamp m_feature;
        readonly CLIDispatcher m_cLIDispatcher;
        /// <summary>
        /// Created in the constructor, and its Select handler is the only place here that changes
        /// ProfileID.
        /// </summary>
        SketchContourSelector m_profileSelector;
        /// <summary>
        /// Null when the feature had no profile at construction, and it is not updated when a new
        /// contour is selected.
        /// </summary>
        SketchProfile m_profile;
        #endregion
    }
}
