/*
 * Builds the editing panel for a stamp feature based on a sketch profile. The constructor resolves
 * the stored profile id and suppresses the feature. It shows the profile and its parent sketch
 * while the contour selector is created, then hides them and unsuppresses the feature. Afterwards,
 * the selector's Select event writes each chosen id back and asks the dispatcher to update
 * variables. CreateUIElements switches between open and closed stamp inputs through IsOpen, and
 * GetViewModel supplies the dialog title, dialog name and help key.
 */
namespace VelleVel
{
    using System;
    using System.Collections.Generic;
    using VelleVel.Resources;
    using VelleVel.Selectors;
    using VelleVel.UserInterface;
    using Pelvira;
    using Pelvira.Mc3D;
    using VelleVel.Extensions;

    /// <summary>
    /// Класс редактора для фичи <see cref="SmStamp"/>.
    /// </summary>
    class SmStampEditor : IEditor
    {
        #region Fields

        /// <summary>
        /// Feature edited here; the constructor suppresses it and unsuppresses it again around
        /// selector creation.
        /// </summary>
        private readonly SmStamp m_feature;

        /// <summary>
        ///  Вспомогательный класс для отправки комманд.
        /// </summary>
        private readonly CLIDispatcher m_cLIDispatcher;

        /// <summary>
        /// Kept as the concrete selector type because the constructor subscribes to its Select
        /// event.
        /// </summary>
        private VelleVel.Selectors.SketchContourSelector m_profileSelector;
        /// <summary>
        /// Profile resolved from the feature's ProfileID at construction; it stays null when that
        /// id is null.
        /// </summary>
        private SketchProfile? m_profile;

        #endregion Fields

        #region ConstructorDestructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="feature"> Редактируемая фича. </param>
        /// <param name="cLIDispatcher"> CLIDispatcher. </param>
        public SmStampEditor(SmStamp feature, CLIDispatcher cLIDispatcher)
        {
            m_feature = feature;
            McObjectId profileID = m_feature.ProfileID;
            // A null id skips the lookup and leaves m_profile null; the show and hide steps below
            // are then skipped too, and the selector receives null.
            if (!profileID.IsNull)
                m_profile = profileID.GetObjectOfType<SketchProfile>();
            m_cLIDispatcher = cLIDispatcher;

            // The feature stays suppressed only while the selector is constructed; on normal
            // completion the constructor unsuppresses it before subscribing to Select.
            m_feature.SuppressNow();
            if (m_profile is not null)
            {
                m_profile.ShowNow();
                m_profile.ParentSketch.ShowNow();
            }

            // Created while the profile and its parent sketch are shown and the feature is
            // suppressed; both are hidden again immediately afterwards.
            m_profileSelector = new SketchContourSelector(m_profile, m_feature);

            if (m_profile is not null)
            {
                m_profile.HideNow();
                m_profile.ParentSketch.HideNow();
            }
            m_feature.UnsuppressNow();

            // The handler stores the picked id on the feature, then calls
            // doUpdateVariableFromEditor only if a delegate is assigned.
            m_profileSelector.Select += (_, e) =>
            {
                m_feature.ProfileID = e;
                m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
            };
        }
        #endregion ConstructorDestructor

        #region Properties


        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> elements = [];

            // IsOpen is a bool shown as two radio buttons, false for a closed stamp and true for
            // an open one; the two height-type enums below use opposite IsOpen conditions, so
            // exactly one of them is visible.
            elements.Add(EnumElement.Create(m_feature, () => m_feature.IsOpen)
                .SetLocalName(Strings.param_typeOfStamping)
                .SetIdCommand(CommandId.editor_isOpen)
                .UseRadioButton()
                .UseData(new DataInfo(CommandId.editor_isOpen_false, Strings.enum_stampType_close, false),
                    new DataInfo(CommandId.editor_isOpen_true, Strings.enum_stampType_open, true))
                .Build());

            var t = EnumElement.Create(m_feature, () => m_feature.HeightType)
                .SetLocalName(Strings.param_heightType)
                .SetPrefix("enum_Stamp_")
                .SetVisibility(() => m_feature.IsOpen == false)
                .SetIdCommand(CommandId.heightType)
                .Build();
            elements.Add(t);

            var ot = EnumElement.Create(m_feature, () => m_feature.OpenStampHeightType)
                .SetLocalName(Strings.param_openStampHeightType)
                .SetPrefix("enum_Stamp_")
                .SetVisibility(() => m_feature.IsOpen)
                .SetIdCommand(CommandId.OpenStampHeightType)
                .Build();
            elements.Add(ot);

            VariableElement h = new(m_feature, () => m_feature.m_idVarHeight,
                Pelvira.Util.GetNameOf(() => m_feature.Height),
                CommandId.editor_height,
                Strings.param_Height);
            // Height has a minimum of 0.0001, which puts zero below the allowed range.
            h.MinValue = 0.0001;
            elements.Add(h);

            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsWallInside)
                .SetLocalName(Strings.param_wallInside)
                .SetIdCommand(CommandId.isWallInside)
                .Build());

            // Direction is also a bool radio pair: false carries the outward label and true the
            // inward one.
            var r = EnumElement.Create(m_feature, () => m_feature.IsReversedDirection)
                .SetLocalName(Strings.param_reverse)
                .SetIdCommand(CommandId.isWReversedDirection)
                .UseRadioButton()
                .UseData(
                    new DataInfo(CommandId.isReversedDirection_false, Strings.enum_stampType_outward, false),
                    new DataInfo(CommandId.isReversedDirection_tr, Strings.enum_stampType_inward, true))
                .Build();
            elements.Add(r);

            VariableElement t1 = new(m_feature, () => m_feature.m_idVarAngle,
                Pelvira.Util.GetNameOf(() => m_feature.AngleSlope),
                CommandId.editor_angle,
                Strings.param_Angle);
            // Slope angle uses a tolerance of 180/π/1,000,000 ≈ 0.0000573, one millionth of a
            // radian in degrees, and is capped at 90.
            t1.Tolerance = 180 / Math.PI / 1_000_000;
            t1.MaxValue = 90;
            elements.Add(t1);

            VariableElement t2 = new(m_feature, () => m_feature.m_idVarRadiusSketch,
                Pelvira.Util.GetNameOf(() => m_feature.SketchFilletRadius),
                CommandId.editor_sketchFilletR,
                Strings.param_sketchFilletRadius);
            elements.Add(t2);

            VariableElement t3 = new(m_feature, () => m_feature.m_idVarRadiusBase,
                Pelvira.Util.GetNameOf(() => m_feature.BaseFilletRadius),
                CommandId.editor_baseFilletR,
                Strings.param_baseFilletRadius);
            elements.Add(t3);

            VariableElement t4 = new(m_feature, () => m_feature.m_idVarRadiusBottom,
                Pelvira.Util.GetNameOf(() => m_feature.BottomFilletRadius),
                CommandId.editor_bottomFilletR,
                Strings.param_bottomFilletRadius);
            // Bottom fillet radius applies only to a closed stamp; the sketch and base fillet
            // radii above have no visibility condition.
            t4.DoCheckVisibility = () => m_feature.IsOpen == false;
            elements.Add(t4);

            // The profile selector is added last, so it ends the element list.
            var selElement = SelectorElement.Create(m_profileSelector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_sketch)
                .SetIdCommand(CommandId.sketch)
                .Build();
            elements.Add(selElement);

            return elements;
        }

        /// <inheritdoc/>
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new(elementsBuilder,
                 300, 450,
                 DialogStrings.title_stamp, "SmStampDialog",
                 "SM_STAMP_HELP", string.Empty);
        }

        #endregion Methods

    }
}
