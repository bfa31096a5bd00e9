/*
 * Tracks, for twelve buttons, whether each is enabled and which icon it shows, and raises change
 * notifications so bound controls can follow. Each button pairs a public bool Enabled property
 * that callers set with an ImageSource property whose setter is private, so the icon changes only
 * as a side effect of the flag. Setting a flag to a new value stores it, reports the flag through
 * Utils.PropertyChangedNotify, picks the normal or "_dis" icon from ImageStore, then reports the
 * image property as well. Setting a flag to the value it already holds does nothing. No field is
 * shared between buttons, so the flags can be set in any order and each one affects only its own
 * icon.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Media;
using DalmeDex;

namespace DalmeDex.IFC.ButtonState
{
    /// <summary>
    /// PropertyChanged is raised only from the Enabled setters; the image properties never raise it
    /// themselves, so every icon notification comes from a flag change.
    /// </summary>
    public class ButtonState : INotifyPropertyChanged
    {
        /// <summary>
        /// All images except Help start as the "_dis" variants to match the Enabled fields below,
        /// which all start false except Help's. If one of these initial values is changed, change
        /// the paired bool too, or the button shows the wrong icon until its first real state change.
        /// </summary>
        private ImageSource m_buttonHelpImage = ImageStore.Help;
        private ImageSource m_buttonImportIfcImage = ImageStore.OpenFolder_dis;
        private ImageSource m_buttonUpdateModelImage = ImageStore.Update_dis;
        private ImageSource m_buttonShowOnDrawingImage = ImageStore.Lens_dis;
        private ImageSource m_buttonShowHideInModelImage = ImageStore.Eye_dis;
        private ImageSource m_buttonShowHideOnlyThisImage = ImageStore.EyeOne_dis;
        private ImageSource m_buttonDeleteImage = ImageStore.Delete_dis;
        private ImageSource m_buttonGroupingImage = ImageStore.Grouping_dis;
        private ImageSource m_buttonIMExportImage = ImageStore.ListExport_dis;
        private ImageSource m_buttonIMImportImage = ImageStore.ListImport_dis;
        private ImageSource m_buttonIfcImportSettingsImage = ImageStore.Settings_dis;
        private ImageSource m_buttonIfcPropertiesImage = ImageStore.Panel_dis;

        /// <summary>
        /// Every button except Help starts disabled. Each of these values must stay consistent with
        /// the initial image chosen above for the same button.
        /// </summary>
        private bool m_buttonHelpEnabled = true;
        private bool m_buttonImportIfcEnabled = false;
        private bool m_buttonUpdateModelEnabled = false;
        private bool m_buttonShowOnDrawingEnabled = false;
        private bool m_buttonShowHideInModelEnabled = false;
        private bool m_buttonShowHideOnlyThisEnabled = false;
        private bool m_buttonDeleteEnabled = false;
        private bool m_buttonGroupingEnabled = false;
        private bool m_buttonIMExportEnabled = false;
        private bool m_buttonIMImportEnabled = false;
        private bool m_buttonIfcImportSettingsEnabled = false;
        private bool m_buttonIfcPropertiesEnabled = false;

        #region button Help

        /// <summary>
        /// Состояние кнопки "Help"
        /// </summary>
        public bool ButtonHelpEnabled
        {
            get
            {
                return m_buttonHelpEnabled;
            }
            set
            {
                // Guards against writes of the same value: assigning true when the flag is already
                // true sends no notifications and leaves the icon untouched, so callers can push
                // the same state repeatedly at no cost.
                if (m_buttonHelpEnabled != value)
                {
                    // The field is stored before notifying, so a handler that reads
                    // ButtonHelpEnabled from inside the event sees the new value rather than the
                    // old one.
                    m_buttonHelpEnabled = value;
                    // Passes a lambda naming the property together with the current
                    // PropertyChanged delegate; the image property is reported separately two
                    // lines below.
                    Utils.PropertyChangedNotify(this, () => ButtonHelpEnabled, PropertyChanged);
                    // Example: going from true to false assigns ImageStore.Help_dis, and from
                    // false back to true restores ImageStore.Help. Help is the only button whose
                    // icon field starts at the enabled variant.
                    ButtonHelpImage = (m_buttonHelpEnabled) ? ImageStore.Help : ImageStore.Help_dis;
                    // Needed because the private image setter raises nothing; without this call a
                    // bound image would keep showing the old icon even though the flag had
                    // changed.
                    Utils.PropertyChangedNotify(this, () => ButtonHelpImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "Help"
        /// </summary>
        public ImageSource ButtonHelpImage
        {
            get
            {
                return m_buttonHelpImage;

            }
            // Private so outside code cannot give the button an icon that disagrees with its
            // Enabled flag; within this class only the flag's setter writes it.
            private set
            {
                m_buttonHelpImage = value;

            }
        }

        #endregion

        #region button ImportIFC

        /// <summary>
        /// Состояние кнопки "ImportIfc"
        /// </summary>
        public bool ButtonImportIfcEnabled
        {
            get
            {
                return m_buttonImportIfcEnabled;
            }
            set
            {
                // Follows the same compare, store, notify, swap icon, notify sequence as Help.
                if (m_buttonImportIfcEnabled != value)
                {
                    m_buttonImportIfcEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonImportIfcEnabled, PropertyChanged);
                    // Example: the first assignment of true after construction flips false to
                    // true, raises ButtonImportIfcEnabled, sets ImageStore.OpenFolder, then raises
                    // ButtonImportIfcImage.
                    ButtonImportIfcImage = (m_buttonImportIfcEnabled) ? ImageStore.OpenFolder : ImageStore.OpenFolder_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonImportIfcImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "ImportIfc"
        /// </summary>
        public ImageSource ButtonImportIfcImage
        {
            get
            {
                return m_buttonImportIfcImage;

            }
            // Written only by the ButtonImportIfcEnabled setter, which keeps this icon matched to
            // that flag.
            private set
            {
                m_buttonImportIfcImage = value;

            }
        }

        #endregion

        #region button UpdateModel

        /// <summary>
        /// Состояние кнопки "UpdateModel"
        /// </summary>
        public bool ButtonUpdateModelEnabled
        {
            get
            {
                return m_buttonUpdateModelEnabled;
            }
            set
            {
                // If a caller assigns false first, nothing happens, because the field already
                // starts false; the Update_dis icon from the initializer stays in place and no
                // event fires.
                if (m_buttonUpdateModelEnabled != value)
                {
                    m_buttonUpdateModelEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonUpdateModelEnabled, PropertyChanged);
                    // The icon pair here is Update and Update_dis; the chosen variant always
                    // follows the value just stored, never the old one.
                    ButtonUpdateModelImage = (m_buttonUpdateModelEnabled) ? ImageStore.Update : ImageStore.Update_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonUpdateModelImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "UpdateModel"
        /// </summary>
        public ImageSource ButtonUpdateModelImage
        {
            get
            {
                return m_buttonUpdateModelImage;

            }
            private set
            {
                m_buttonUpdateModelImage = value;

            }
        }

        #endregion

        #region button SowOnDrawing

        /// <summary>
        /// Состояние кнопки "SowOnDrawing"
        /// </summary>
        public bool ButtonShowOnDrawingEnabled
        {
            get
            {
                return m_buttonShowOnDrawingEnabled;
            }
            set
            {
                // A change is detected only against the stored field, so toggling true, false and
                // back to true raises six notifications in all, two for each flip.
                if (m_buttonShowOnDrawingEnabled != value)
                {
                    m_buttonShowOnDrawingEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonShowOnDrawingEnabled, PropertyChanged);
                    // The icon pair here is Lens and Lens_dis; ImageStore member names do not
                    // match the property names, so renaming an ImageStore member means checking
                    // every region's ternary by hand.
                    ButtonShowOnDrawingImage = (m_buttonShowOnDrawingEnabled) ? ImageStore.Lens : ImageStore.Lens_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonShowOnDrawingImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "ButtonShowOnDrawingImage"
        /// </summary>
        public ImageSource ButtonShowOnDrawingImage
        {
            get
            {
                return m_buttonShowOnDrawingImage;

            }
            private set
            {
                m_buttonShowOnDrawingImage = value;

            }
        }

        #endregion

        #region button ShowHideInModel

        /// <summary>
        /// Состояние кнопки "ButtonShowHideInModelEnabled"
        /// </summary>
        public bool ButtonShowHideInModelEnabled
        {
            get
            {
                return m_buttonShowHideInModelEnabled;
            }
            set
            {
                if (m_buttonShowHideInModelEnabled != value)
                {
                    m_buttonShowHideInModelEnabled = value;
                    // A handler that reacts to this flag notification and reads
                    // ButtonShowHideInModelImage still sees the old icon, because the image is
                    // reassigned only on the next line; only the second notification arrives after
                    // both values are current.
                    Utils.PropertyChangedNotify(this, () => ButtonShowHideInModelEnabled, PropertyChanged);
                    // Uses Eye and Eye_dis; the neighbouring ShowHideOnlyThis button has its own
                    // EyeOne pair, so the two buttons keep distinct icons.
                    ButtonShowHideInModelImage = (m_buttonShowHideInModelEnabled) ? ImageStore.Eye : ImageStore.Eye_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonShowHideInModelImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "ButtonShowHideInModelEnabled"
        /// </summary>
        public ImageSource ButtonShowHideInModelImage
        {
            get
            {
                return m_buttonShowHideInModelImage;

            }
            private set
            {
                m_buttonShowHideInModelImage = value;

            }
        }
        #endregion

        #region button ShowHideOnlyThis

        /// <summary>
        /// Состояние кнопки "ShowHideOnlyThisEnabled"
        /// </summary>
        public bool ButtonShowHideOnlyThisEnabled
        {
            get
            {
                return m_buttonShowHideOnlyThisEnabled;
            }
            set
            {
                // Nothing in this class links this flag to ButtonShowHideInModelEnabled; enabling
                // one leaves the other and its icon unchanged.
                if (m_buttonShowHideOnlyThisEnabled != value)
                {
                    m_buttonShowHideOnlyThisEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonShowHideOnlyThisEnabled, PropertyChanged);
                    // Picks EyeOne when enabled and EyeOne_dis otherwise, matching the initial
                    // EyeOne_dis chosen for the false starting state.
                    ButtonShowHideOnlyThisImage = (m_buttonShowHideOnlyThisEnabled) ? ImageStore.EyeOne : ImageStore.EyeOne_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonShowHideOnlyThisImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "ShowHideOnlyThisEnabled"
        /// </summary>
        public ImageSource ButtonShowHideOnlyThisImage
        {
            get
            {
                return m_buttonShowHideOnlyThisImage;

            }
            private set
            {
                m_buttonShowHideOnlyThisImage = value;

            }
        }

        #endregion

        #region button Delete

        /// <summary>
        /// Состояние кнопки "DeleteEnabled"
        /// </summary>
        public bool ButtonDeleteEnabled
        {
            get
            {
                return m_buttonDeleteEnabled;
            }
            set
            {
                // Same guard as the other buttons: only a real change from the stored value goes
                // on to the notifications and the icon swap.
                if (m_buttonDeleteEnabled != value)
                {
                    m_buttonDeleteEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonDeleteEnabled, PropertyChanged);
                    // Delete and Delete_dis are the pair; with the flag false from construction,
                    // the first visible change comes only when a caller sets true.
                    ButtonDeleteImage = (m_buttonDeleteEnabled) ? ImageStore.Delete : ImageStore.Delete_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonDeleteImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "DeleteEnabled"
        /// </summary>
        public ImageSource ButtonDeleteImage
        {
            get
            {
                return m_buttonDeleteImage;

            }
            private set
            {
                // Written only by the ButtonDeleteEnabled setter above, which keeps the icon tied
                // to that flag.
                m_buttonDeleteImage = value;

            }
        }

        #endregion

        #region button Grouping

        /// <summary>
        /// Состояние кнопки "Grouping"
        /// </summary>
        public bool ButtonGroupingEnabled
        {
            get
            {
                return m_buttonGroupingEnabled;
            }
            set
            {
                if (m_buttonGroupingEnabled != value)
                {
                    m_buttonGroupingEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonGroupingEnabled, PropertyChanged);
                    // Uses Grouping and Grouping_dis; the image notification below follows the
                    // flag notification, so subscribers always see two events per change, flag
                    // first.
                    ButtonGroupingImage = (m_buttonGroupingEnabled) ? ImageStore.Grouping : ImageStore.Grouping_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonGroupingImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "Grouping"
        /// </summary>
        public ImageSource ButtonGroupingImage
        {
            get
            {
                return m_buttonGroupingImage;

            }
            private set
            {
                m_buttonGroupingImage = value;

            }
        }

        #endregion

        #region button IMExport

        /// <summary>
        /// Состояние кнопки "IMExport"
        /// </summary>
        public bool ButtonIMExportEnabled
        {
            get
            {
                return m_buttonIMExportEnabled;
            }
            set
            {
                // The export and import flags are separate fields with separate setters; enabling
                // ButtonIMExportEnabled leaves ButtonIMImportEnabled and its icon as they were.
                if (m_buttonIMExportEnabled != value)
                {
                    m_buttonIMExportEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonIMExportEnabled, PropertyChanged);
                    // Uses ListExport and ListExport_dis, matching the ListExport_dis chosen for
                    // the false initial state.
                    ButtonIMExportImage = (m_buttonIMExportEnabled) ? ImageStore.ListExport : ImageStore.ListExport_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonIMExportImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "IMExport"
        /// </summary>
        public ImageSource ButtonIMExportImage
        {
            get
            {
                return m_buttonIMExportImage;

            }
            private set
            {
                m_buttonIMExportImage = value;

            }
        }

        #endregion

        #region button IMImport

        /// <summary>
        /// Состояние кнопки "IMImport"
        /// </summary>
        public bool ButtonIMImportEnabled
        {
            get
            {
                return m_buttonIMImportEnabled;
            }
            set
            {
                if (m_buttonIMImportEnabled != value)
                {
                    m_buttonIMImportEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonIMImportEnabled, PropertyChanged);
                    // Uses ListImport and ListImport_dis; like every other image here, it changes
                    // only through the flag, never directly.
                    ButtonIMImportImage = (m_buttonIMImportEnabled) ? ImageStore.ListImport : ImageStore.ListImport_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonIMImportImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "IMImport"
        /// </summary>
        public ImageSource ButtonIMImportImage
        {
            get
            {
                return m_buttonIMImportImage;

            }
            private set
            {
                m_buttonIMImportImage = value;

            }
        }

        #endregion

        #region button IfcImportSettings

        /// <summary>
        /// Состояние кнопки "IfcImportSettings"
        /// </summary>
        public bool ButtonIfcImportSettingsEnabled
        {
            get
            {
                return m_buttonIfcImportSettingsEnabled;
            }
            set
            {
                // The comparison is against the stored field, not the current icon, so an icon
                // that somehow disagreed with the flag would not be corrected by assigning the
                // same flag value again.
                if (m_buttonIfcImportSettingsEnabled != value)
                {
                    m_buttonIfcImportSettingsEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonIfcImportSettingsEnabled, PropertyChanged);
                    // Uses Settings and Settings_dis for the import-settings button.
                    ButtonIfcImportSettingsImage = (m_buttonIfcImportSettingsEnabled) ? ImageStore.Settings : ImageStore.Settings_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonIfcImportSettingsImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "IfcImportSettings"
        /// </summary>
        public ImageSource ButtonIfcImportSettingsImage
        {
            get
            {
                return m_buttonIfcImportSettingsImage;

            }
            private set
            {
                m_buttonIfcImportSettingsImage = value;

            }
        }

        #endregion

        #region button IfcProperties

        /// <summary>
        /// Состояние кнопки "IfcProperties"
        /// </summary>
        public bool ButtonIfcPropertiesEnabled
        {
            get
            {
                return m_buttonIfcPropertiesEnabled;
            }
            set
            {
                // Same guard and sequence as the other buttons; an effective change produces
                // exactly two notifications, first ButtonIfcPropertiesEnabled and then
                // ButtonIfcPropertiesImage.
                if (m_buttonIfcPropertiesEnabled != value)
                {
                    m_buttonIfcPropertiesEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonIfcPropertiesEnabled, PropertyChanged);
                    // Uses Panel and Panel_dis, matching the Panel_dis initial icon paired with
                    // the false initial flag.
                    ButtonIfcPropertiesImage = (m_buttonIfcPropertiesEnabled) ? ImageStore.Panel : ImageStore.Panel_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonIfcPropertiesImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Картинка кнопки "IfcProperties"
        /// </summary>
        public ImageSource ButtonIfcPropertiesImage
        {
            get
            {
                return m_buttonIfcPropertiesImage;

            }
            private set
            {
                // Written only by the ButtonIfcPropertiesEnabled setter; keep it that way so this
                // icon cannot disagree with its flag.
                m_buttonIfcPropertiesImage = value;

            }
        }

        #endregion

        /// <summary>
        /// Subscribers receive one event per reported property, and every effective flag change
        /// reports two properties, the flag and then its image.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does no work itself: every flag and icon comes from the field initializers, so every new
        /// instance starts with only Help enabled and all other icons in their "_dis" form.
        /// </summary>
        public ButtonState()
        {  

        }
    }
}
