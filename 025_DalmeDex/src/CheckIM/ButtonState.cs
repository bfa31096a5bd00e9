/*
 * Keeps the enabled flag and matching icon for a set of toolbar buttons, plus one icon-less flag,
 * so that views can bind to them. Each public Enabled setter acts only when the value really
 * changes: it stores the flag, raises PropertyChanged for it, then picks the enabled or disabled
 * icon and raises PropertyChanged for that icon. Five buttons also choose their icon by light or
 * dark theme, through helpers that read ThemeProvider.Theme each time they run. UpdateIconsByTheme
 * reruns those five helpers so a theme switch shows up without toggling any flag. Every image
 * setter is private, so outside code changes icons only through the flag setters or the theme
 * refresh.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace DalmeDex.CheckIM
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that each flag and icon change reaches bound controls;
    /// the class holds no other state than the fields below.
    /// </summary>
    public class ButtonState : INotifyPropertyChanged
    {
        /// <summary>
        /// The starting icons match the starting flags: Help and Report start enabled, so they hold
        /// their normal icons, and every other button starts disabled with its disabled icon. The
        /// five themed buttons start with the dark disabled variant whatever the current theme is,
        /// and keep it until their flag changes or UpdateIconsByTheme runs.
        /// </summary>
        private ImageSource m_buttonHelpImage = ImageStore.Help;
        private ImageSource m_buttonFolderAddImage = ImageStore.CheckIM_FolderAdd_dis;
        private ImageSource m_buttonRuleAddImage = ImageStore.CheckIM_RuleAdd_dark_dis;
        private ImageSource m_buttonDeleteImage = ImageStore.CheckIM_Delete_dis;
        private ImageSource m_buttonRulesImportImage = ImageStore.CheckIM_RulesImport_dark_dis;
        private ImageSource m_buttonRulesExportImage = ImageStore.CheckIM_RulesExport_dark_dis;
        private ImageSource m_buttonStartImage = ImageStore.CheckIM_Start_dis;
        private ImageSource m_buttonStopImage = ImageStore.CheckIM_Stop_dis;
        private ImageSource m_buttonReportsExportImage = ImageStore.CheckIM_ReportsExport_dark_dis;
        private ImageSource m_buttonAllowSelectedImage = ImageStore.CheckIM_AllowSelected_dis;
        private ImageSource m_buttonSelectFromModelImage = ImageStore.CheckIM_SelectFromModel_dark_dis;
        private ImageSource m_buttonReportImage = ImageStore.Panel;
        private ImageSource m_buttonExchangeImage = ImageStore.CheckIM_Exchange_dis;

        /// <summary>
        /// Starts true, which matches ImageStore.Help being the initial value of m_buttonHelpImage;
        /// the enabled flag and the icon field must be kept in step by hand.
        /// </summary>
        private bool m_buttonHelpEnabled = true;
        public bool ButtonHelpEnabled
        {
            get
            {
                return m_buttonHelpEnabled;
            }
            set
            {
                // The equality guard makes repeated assignments silent: setting true twice raises
                // one pair of notifications, and setting the current value raises none and leaves
                // the icon alone.
                if (m_buttonHelpEnabled != value)
                {
                    m_buttonHelpEnabled = value;
                    // The flag notification is raised before the icon is reassigned, and the icon
                    // notification follows right after the assignment.
                    Utils.PropertyChangedNotify(this, () => ButtonHelpEnabled, PropertyChanged);
                    ButtonHelpImage = m_buttonHelpEnabled ? ImageStore.Help : ImageStore.Help_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonHelpImage, PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Read-only to outside code; its value changes only when ButtonHelpEnabled changes.
        /// </summary>
        public ImageSource ButtonHelpImage
        {
            get
            {
                return m_buttonHelpImage;
            }

            // Assigns the field without notifying, so every caller must raise the notification
            // itself, as the Enabled setter does on the following line.
            private set
            {
                m_buttonHelpImage = value;
            }
        }

        /// <summary>
        /// Starts false, paired with the disabled FolderAdd icon in m_buttonFolderAddImage.
        /// </summary>
        private bool m_buttonFolderAddEnabled = false;
        public bool ButtonFolderAddEnabled
        {
            get
            {
                return m_buttonFolderAddEnabled;
            }
            set
            {
                if (m_buttonFolderAddEnabled != value)
                {
                    m_buttonFolderAddEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonFolderAddEnabled, PropertyChanged);
                    // Non-themed button: the same two icons are used under both light and dark
                    // themes.
                    ButtonFolderAddImage = m_buttonFolderAddEnabled ? ImageStore.CheckIM_FolderAdd : ImageStore.CheckIM_FolderAdd_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonFolderAddImage, PropertyChanged);
                }
            }
        }
        public ImageSource ButtonFolderAddImage
        {
            get
            {
                return m_buttonFolderAddImage;
            }

            private set
            {
                m_buttonFolderAddImage = value;
            }
        }

        private bool m_buttonRuleAddEnabled = false;
        public bool ButtonRuleAddEnabled
        {
            get
            {
                return m_buttonRuleAddEnabled;
            }
            set
            {
                if (m_buttonRuleAddEnabled != value)
                {
                    m_buttonRuleAddEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonRuleAddEnabled, PropertyChanged);
                    // No separate image notification here, because the helper both picks the icon
                    // and raises its notification.
                    UpdateButtonRuleAddImageByTheme();
                }
            }
        }
        public ImageSource ButtonRuleAddImage
        {
            get
            {
                return m_buttonRuleAddImage;
            }

            private set
            {
                m_buttonRuleAddImage = value;
            }
        }
        /// <summary>
        /// Picks one of four icons from two inputs read at call time. A light theme gives
        /// CheckIM_RuleAdd_light when enabled and CheckIM_RuleAdd_light_dis when not; a dark theme
        /// gives the dark pair. It is called both from the flag setter and from UpdateIconsByTheme.
        /// </summary>
        private void UpdateButtonRuleAddImageByTheme()
        {
            // Comparing with false sends every theme for which IsDark() is not true to the light
            // icons.
            if (ThemeProvider.Theme.IsDark() == false)
                ButtonRuleAddImage = ButtonRuleAddEnabled ? ImageStore.CheckIM_RuleAdd_light : ImageStore.CheckIM_RuleAdd_light_dis;
            else
                ButtonRuleAddImage = ButtonRuleAddEnabled ? ImageStore.CheckIM_RuleAdd_dark : ImageStore.CheckIM_RuleAdd_dark_dis;
            // Raised even when the chosen icon equals the previous one, for example when
            // UpdateIconsByTheme runs without a theme change.
            Utils.PropertyChangedNotify(this, () => ButtonRuleAddImage, PropertyChanged);
        }

        private bool m_buttonDeleteEnabled = false;
        public bool ButtonDeleteEnabled
        {
            get
            {
                return m_buttonDeleteEnabled;
            }
            set
            {
                if (m_buttonDeleteEnabled != value)
                {
                    m_buttonDeleteEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonDeleteEnabled, PropertyChanged);
                    ButtonDeleteImage = m_buttonDeleteEnabled ? ImageStore.CheckIM_Delete : ImageStore.CheckIM_Delete_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonDeleteImage, PropertyChanged);
                }
            }
        }
        public ImageSource ButtonDeleteImage
        {
            get
            {
                return m_buttonDeleteImage;
            }

            private set
            {
                m_buttonDeleteImage = value;
            }
        }

        /// <summary>
        /// Starts false with the dark disabled RulesImport icon, whatever the theme.
        /// </summary>
        private bool m_buttonRulesImportEnabled = false;
        public bool ButtonRulesImportEnabled
        {
            get
            {
                return m_buttonRulesImportEnabled;
            }
            set
            {
                if (m_buttonRulesImportEnabled != value)
                {
                    m_buttonRulesImportEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonRulesImportEnabled, PropertyChanged);
                    // The helper reads the flag just stored, so it must run after the assignment
                    // above.
                    UpdateButtonRulesImportImageByTheme();
                }
            }
        }
        public ImageSource ButtonRulesImportImage
        {
            get
            {
                return m_buttonRulesImportImage;
            }

            private set
            {
                m_buttonRulesImportImage = value;
            }
        }
        /// <summary>
        /// Same four-way choice as for RuleAdd: theme picks the light or dark pair, and
        /// ButtonRulesImportEnabled picks the plain or _dis icon within it.
        /// </summary>
        private void UpdateButtonRulesImportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
                ButtonRulesImportImage = ButtonRulesImportEnabled ? ImageStore.CheckIM_RulesImport_light : ImageStore.CheckIM_RulesImport_light_dis;
            else
                ButtonRulesImportImage = ButtonRulesImportEnabled ? ImageStore.CheckIM_RulesImport_dark : ImageStore.CheckIM_RulesImport_dark_dis;
            // Unconditional notification, shared by the setter path and the theme-refresh path.
            Utils.PropertyChangedNotify(this, () => ButtonRulesImportImage, PropertyChanged);
        }

        /// <summary>
        /// Starts false with the dark disabled RulesExport icon.
        /// </summary>
        private bool m_buttonRulesExportEnabled = false;
        public bool ButtonRulesExportEnabled
        {
            get
            {
                return m_buttonRulesExportEnabled;
            }
            set
            {
                if (m_buttonRulesExportEnabled != value)
                {
                    m_buttonRulesExportEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonRulesExportEnabled, PropertyChanged);
                    // Delegates icon choice and its notification to the theme-aware helper.
                    UpdateButtonRulesExportImageByTheme();
                }
            }
        }
        public ImageSource ButtonRulesExportImage
        {
            get
            {
                return m_buttonRulesExportImage;
            }

            private set
            {
                m_buttonRulesExportImage = value;
            }
        }
        /// <summary>
        /// Chooses among the light, light_dis, dark and dark_dis RulesExport icons from the current
        /// theme and ButtonRulesExportEnabled.
        /// </summary>
        private void UpdateButtonRulesExportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
                ButtonRulesExportImage = ButtonRulesExportEnabled ? ImageStore.CheckIM_RulesExport_light : ImageStore.CheckIM_RulesExport_light_dis;
            else
                ButtonRulesExportImage = ButtonRulesExportEnabled ? ImageStore.CheckIM_RulesExport_dark : ImageStore.CheckIM_RulesExport_dark_dis;
            Utils.PropertyChangedNotify(this, () => ButtonRulesExportImage, PropertyChanged);
        }

        /// <summary>
        /// Starts false; Start and Stop are separate flags and this class does not tie one to the
        /// other.
        /// </summary>
        private bool m_buttonStartEnabled = false;
        public bool ButtonStartEnabled
        {
            get
            {
                return m_buttonStartEnabled;
            }
            set
            {
                if (m_buttonStartEnabled != value)
                {
                    m_buttonStartEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonStartEnabled, PropertyChanged);
                    // Non-themed: the same CheckIM_Start and CheckIM_Start_dis icons are used in
                    // every theme.
                    ButtonStartImage = m_buttonStartEnabled ? ImageStore.CheckIM_Start : ImageStore.CheckIM_Start_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonStartImage, PropertyChanged);
                }
            }
        }
        public ImageSource ButtonStartImage
        {
            get
            {
                return m_buttonStartImage;
            }

            private set
            {
                m_buttonStartImage = value;
            }
        }

        /// <summary>
        /// Starts false with the disabled Stop icon; its state is independent of ButtonStartEnabled
        /// here.
        /// </summary>
        private bool m_buttonStopEnabled = false;
        public bool ButtonStopEnabled
        {
            get
            {
                return m_buttonStopEnabled;
            }
            set
            {
                if (m_buttonStopEnabled != value)
                {
                    m_buttonStopEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonStopEnabled, PropertyChanged);
                    ButtonStopImage = m_buttonStopEnabled ? ImageStore.CheckIM_Stop : ImageStore.CheckIM_Stop_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonStopImage, PropertyChanged);
                }
            }
        }
        public ImageSource ButtonStopImage
        {
            get
            {
                return m_buttonStopImage;
            }

            private set
            {
                m_buttonStopImage = value;
            }
        }

        /// <summary>
        /// Starts false with the dark disabled ReportsExport icon.
        /// </summary>
        private bool m_buttonReportsExportEnabled = false;
        public bool ButtonReportsExportEnabled
        {
            get
            {
                return m_buttonReportsExportEnabled;
            }
            set
            {
                if (m_buttonReportsExportEnabled != value)
                {
                    m_buttonReportsExportEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonReportsExportEnabled, PropertyChanged);
                    // The icon depends on both this flag and the theme, so the helper picks it.
                    UpdateButtonReportsExportImageByTheme();
                }
            }
        }
        public ImageSource ButtonReportsExportImage
        {
            get
            {
                return m_buttonReportsExportImage;
            }

            private set
            {
                m_buttonReportsExportImage = value;
            }
        }
        /// <summary>
        /// Example: under a dark theme with the flag false, the result is
        /// CheckIM_ReportsExport_dark_dis; switching to light and calling UpdateIconsByTheme gives
        /// CheckIM_ReportsExport_light_dis.
        /// </summary>
        private void UpdateButtonReportsExportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
                ButtonReportsExportImage = ButtonReportsExportEnabled ? ImageStore.CheckIM_ReportsExport_light : ImageStore.CheckIM_ReportsExport_light_dis;
            else
                ButtonReportsExportImage = ButtonReportsExportEnabled ? ImageStore.CheckIM_ReportsExport_dark : ImageStore.CheckIM_ReportsExport_dark_dis;
            Utils.PropertyChangedNotify(this, () => ButtonReportsExportImage, PropertyChanged);
        }

        /// <summary>
        /// Starts false with the disabled AllowSelected icon; this button is not themed.
        /// </summary>
        private bool m_buttonAllowSelectedEnabled = false;
        public bool ButtonAllowSelectedEnabled
        {
            get
            {
                return m_buttonAllowSelectedEnabled;
            }
            set
            {
                if (m_buttonAllowSelectedEnabled != value)
                {
                    m_buttonAllowSelectedEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonAllowSelectedEnabled, PropertyChanged);
                    ButtonAllowSelectedImage = m_buttonAllowSelectedEnabled ? ImageStore.CheckIM_AllowSelected : ImageStore.CheckIM_AllowSelected_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonAllowSelectedImage, PropertyChanged);
                }
            }
        }
        public ImageSource ButtonAllowSelectedImage
        {
            get
            {
                return m_buttonAllowSelectedImage;
            }

            private set
            {
                m_buttonAllowSelectedImage = value;
            }
        }

        /// <summary>
        /// Starts false with the dark disabled SelectFromModel icon.
        /// </summary>
        private bool m_buttonSelectFromModelEnabled = false;
        public bool ButtonSelectFromModelEnabled
        {
            get
            {
                return m_buttonSelectFromModelEnabled;
            }
            set
            {
                if (m_buttonSelectFromModelEnabled != value)
                {
                    m_buttonSelectFromModelEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonSelectFromModelEnabled, PropertyChanged);
                    // The helper reads ButtonSelectFromModelEnabled, so the field must already
                    // hold the new value.
                    UpdateButtonSelectFromModelImageByTheme();
                }
            }
        }
        public ImageSource ButtonSelectFromModelImage
        {
            get
            {
                return m_buttonSelectFromModelImage;
            }

            private set
            {
                m_buttonSelectFromModelImage = value;
            }
        }
        /// <summary>
        /// Last of the five themed helpers; UpdateIconsByTheme calls it together with the other
        /// four.
        /// </summary>
        private void UpdateButtonSelectFromModelImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
                ButtonSelectFromModelImage = ButtonSelectFromModelEnabled ? ImageStore.CheckIM_SelectFromModel_light : ImageStore.CheckIM_SelectFromModel_light_dis;
            else
                ButtonSelectFromModelImage = ButtonSelectFromModelEnabled ? ImageStore.CheckIM_SelectFromModel_dark : ImageStore.CheckIM_SelectFromModel_dark_dis;
            Utils.PropertyChangedNotify(this, () => ButtonSelectFromModelImage, PropertyChanged);
        }

        /// <summary>
        /// Unlike the buttons, this flag has no icon, so its setter raises only the flag
        /// notification.
        /// </summary>
        private bool m_checkBoxesShowResultsEnabled = false;
        public bool CheckBoxesShowResultsEnabled
        {
            get
            {
                return m_checkBoxesShowResultsEnabled;
            }
            set
            {
                if (m_checkBoxesShowResultsEnabled != value)
                {
                    m_checkBoxesShowResultsEnabled = value;
                    Utils.PropertyChangedNotify(this, () => CheckBoxesShowResultsEnabled, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Starts true, paired with ImageStore.Panel; the Report button uses the Panel and
        /// Panel_dis icons, not a CheckIM pair.
        /// </summary>
        private bool m_buttonReportEnabled = true;
        public bool ButtonReportEnabled
        {
            get
            {
                return m_buttonReportEnabled;
            }
            set
            {
                if (m_buttonReportEnabled != value)
                {
                    m_buttonReportEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonReportEnabled, PropertyChanged);
                    ButtonReportImage = m_buttonReportEnabled ? ImageStore.Panel : ImageStore.Panel_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonReportImage, PropertyChanged);
                }
            }
        }
        public ImageSource ButtonReportImage
        {
            get
            {
                return m_buttonReportImage;
            }

            private set
            {
                m_buttonReportImage = value;
            }
        }

        /// <summary>
        /// Starts false with the disabled Exchange icon; not themed.
        /// </summary>
        private bool m_buttonExchangeEnabled = false;
        public bool ButtonExchangeEnabled
        {
            get
            {
                return m_buttonExchangeEnabled;
            }
            set
            {
                if (m_buttonExchangeEnabled != value)
                {
                    m_buttonExchangeEnabled = value;
                    Utils.PropertyChangedNotify(this, () => ButtonExchangeEnabled, PropertyChanged);
                    ButtonExchangeImage = m_buttonExchangeEnabled ? ImageStore.CheckIM_Exchange : ImageStore.CheckIM_Exchange_dis;
                    Utils.PropertyChangedNotify(this, () => ButtonExchangeImage, PropertyChanged);
                }
            }
        }
        public ImageSource ButtonExchangeImage
        {
            get
            {
                return m_buttonExchangeImage;
            }

            private set
            {
                m_buttonExchangeImage = value;
            }
        }

        /// <summary>
        /// Each flag and icon change is announced through this event; the setters pass the event's
        /// current delegate to Utils.PropertyChangedNotify along with a lambda that names the
        /// changed property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call after the theme changes. It recomputes only the five themed icons (RuleAdd,
        /// RulesImport, RulesExport, ReportsExport, SelectFromModel) and raises five image
        /// notifications, even for icons that did not change. No Enabled flag is touched, and the
        /// non-themed icons keep their current images.
        /// </summary>
        public void UpdateIconsByTheme()
        {
            UpdateButtonRuleAddImageByTheme();
            UpdateButtonRulesImportImageByTheme();
            UpdateButtonRulesExportImageByTheme();
            UpdateButtonReportsExportImageByTheme();
            UpdateButtonSelectFromModelImageByTheme();
        }
    }
}
