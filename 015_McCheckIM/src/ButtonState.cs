/*
 * Holds the enabled state of each toolbar button and check box together with the icon that button
 * shows, so WPF bindings can read both and refresh when they change. A caller sets only the bool
 * flag: the setter stores it, raises a change for the flag, then picks the icon and raises a
 * change for the icon. Five icons depend on the current theme as well as on their flag, and
 * private update methods choose them by asking ThemeProvider on every call. After a theme switch,
 * UpdateIconsByTheme must be called, because setting a flag to the value it already holds does
 * nothing. ButtonStateProvider hands out one shared instance.
 */
using DalmeDex;
using System.ComponentModel;
using System.Windows.Media;

namespace McCheckIM
{
    /// <summary>
    /// Enabled flags and their matching icons for the toolbar, exposed for WPF binding. Each
    /// Enabled setter raises its own notification and swaps the icon, so callers only ever set the
    /// bool. Every flag but Help and Report starts false, and each icon field starts on the variant
    /// that matches its flag.
    /// </summary>
    public class ButtonState : INotifyPropertyChanged
    {
        /// <summary>
        /// Passed to the PropertyChangedNotify extension along with a lambda that names the
        /// property. Each changed flag passes it twice, once for the flag and once for its icon.
        /// The show-results flag is the exception, because it has no icon.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private bool m_buttonHelpEnabled = true;
        public bool ButtonHelpEnabled
        {
            get
            {
                return m_buttonHelpEnabled;
            }
            set
            {
                // Setting the value the flag already holds returns here with no notification and
                // no icon change, so setting true twice raises nothing the second time.
                if (m_buttonHelpEnabled != value)
                {
                    m_buttonHelpEnabled = value;

                    // The flag's change is raised before the icon is swapped. The icon's own
                    // change is raised only after the new ImageSource has been stored.
                    this.PropertyChangedNotify(() => ButtonHelpEnabled, PropertyChanged);
                    ButtonHelpImage = m_buttonHelpEnabled ? ImageStore.Help : ImageStore.Help_dis;
                    this.PropertyChangedNotify(() => ButtonHelpImage, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// This matches the default true flag. It stays in place until the flag is first set to
        /// false.
        /// </summary>
        private ImageSource m_buttonHelpImage = ImageStore.Help;
        public ImageSource ButtonHelpImage
        {
            get
            {
                return m_buttonHelpImage;
            }
            // The setter is private and raises nothing. The icon changes only from the matching
            // Enabled setter, which raises the notification itself after assigning.
            private set
            {
                m_buttonHelpImage = value;
            }
        }

        #region CheckIM buttons

        /// <summary>
        /// Starts false, so the folder-add button begins disabled and shows the disabled icon
        /// below.
        /// </summary>
        private bool m_buttonFolderAddEnabled;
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

                    this.PropertyChangedNotify(() => ButtonFolderAddEnabled, PropertyChanged);
                    // This icon has no light or dark variant, so only the flag decides it, and
                    // UpdateIconsByTheme leaves it alone.
                    ButtonFolderAddImage = m_buttonFolderAddEnabled ? ImageStore.CheckIM_FolderAdd : ImageStore.CheckIM_FolderAdd_dis;
                    this.PropertyChangedNotify(() => ButtonFolderAddImage, PropertyChanged);
                }
            }
        }

        private ImageSource m_buttonFolderAddImage = ImageStore.CheckIM_FolderAdd_dis;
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

        private bool m_buttonRuleAddEnabled;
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

                    this.PropertyChangedNotify(() => ButtonRuleAddEnabled, PropertyChanged);
                    // Unlike the plain buttons, this icon depends on both the flag and the current
                    // theme. The choice and its notification are therefore left to the update
                    // method, which UpdateIconsByTheme also calls.
                    UpdateButtonRuleAddImageByTheme();
                }
            }
        }

        /// <summary>
        /// Starts on the dark disabled variant whatever the theme is. The light variant is picked
        /// only once the flag changes or UpdateIconsByTheme runs.
        /// </summary>
        private ImageSource m_buttonRuleAddImage = ImageStore.CheckIM_RuleAdd_dark_dis;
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
        /// Picks one of four icons from two inputs: a theme that is not dark gives the light pair,
        /// a dark theme gives the dark pair, and the flag chooses enabled or disabled within that
        /// pair. For example, flag true with a light theme yields CheckIM_RuleAdd_light, and flag
        /// false with a dark theme yields CheckIM_RuleAdd_dark_dis.
        /// </summary>
        private void UpdateButtonRuleAddImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonRuleAddImage = (ButtonRuleAddEnabled) ? ImageStore.CheckIM_RuleAdd_light : ImageStore.CheckIM_RuleAdd_light_dis;
            }
            else
            {
                ButtonRuleAddImage = (ButtonRuleAddEnabled) ? ImageStore.CheckIM_RuleAdd_dark : ImageStore.CheckIM_RuleAdd_dark_dis;
            }
            // Raised even when the chosen icon is the same as the stored one, so a theme refresh
            // always pushes the current icon to bindings.
            this.PropertyChangedNotify(() => ButtonRuleAddImage, PropertyChanged);
        }

        private bool m_buttonDeleteEnabled;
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

                    this.PropertyChangedNotify(() => ButtonDeleteEnabled, PropertyChanged);
                    ButtonDeleteImage = m_buttonDeleteEnabled ? ImageStore.CheckIM_Delete : ImageStore.CheckIM_Delete_dis;
                    this.PropertyChangedNotify(() => ButtonDeleteImage, PropertyChanged);
                }
            }
        }

        private ImageSource m_buttonDeleteImage = ImageStore.CheckIM_Delete_dis;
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
        /// As with ButtonRuleAddEnabled, this flag's icon depends on the theme and is refreshed by
        /// UpdateIconsByTheme.
        /// </summary>
        private bool m_buttonRulesImportEnabled;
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

                    this.PropertyChangedNotify(() => ButtonRulesImportEnabled, PropertyChanged);
                    UpdateButtonRulesImportImageByTheme();
                }
            }
        }

        /// <summary>
        /// Like the other theme-dependent icons, this one starts on the dark disabled variant.
        /// </summary>
        private ImageSource m_buttonRulesImportImage = ImageStore.CheckIM_RulesImport_dark_dis;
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
        /// Makes the same four-way choice as the rule-add icon. The theme picks the light or dark
        /// pair, and ButtonRulesImportEnabled, read through its getter, picks enabled or disabled
        /// within it.
        /// </summary>
        private void UpdateButtonRulesImportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonRulesImportImage = ButtonRulesImportEnabled ? ImageStore.CheckIM_RulesImport_light : ImageStore.CheckIM_RulesImport_light_dis;
            }
            else
            {
                ButtonRulesImportImage = ButtonRulesImportEnabled ? ImageStore.CheckIM_RulesImport_dark : ImageStore.CheckIM_RulesImport_dark_dis;
            }
            this.PropertyChangedNotify(() => ButtonRulesImportImage, PropertyChanged);
        }

        private bool m_buttonRulesExportEnabled;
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
                    // The field has to be stored before the update call below, because the update
                    // method reads the flag through its getter; calling it first would pick the
                    // icon for the old state.
                    m_buttonRulesExportEnabled = value;

                    this.PropertyChangedNotify(() => ButtonRulesExportEnabled, PropertyChanged);
                    UpdateButtonRulesExportImageByTheme();
                }
            }
        }

        private ImageSource m_buttonRulesExportImage = ImageStore.CheckIM_RulesExport_dark_dis;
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

        private void UpdateButtonRulesExportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonRulesExportImage = ButtonRulesExportEnabled ? ImageStore.CheckIM_RulesExport_light : ImageStore.CheckIM_RulesExport_light_dis;
            }
            else
            {
                ButtonRulesExportImage = ButtonRulesExportEnabled ? ImageStore.CheckIM_RulesExport_dark : ImageStore.CheckIM_RulesExport_dark_dis;
            }
            this.PropertyChangedNotify(() => ButtonRulesExportImage, PropertyChanged);
        }

        /// <summary>
        /// Start and Stop each keep their own flag and icon, and nothing here ties one to the
        /// other, so callers set both.
        /// </summary>
        private bool m_buttonStartEnabled;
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

                    this.PropertyChangedNotify(() => ButtonStartEnabled, PropertyChanged);
                    ButtonStartImage = m_buttonStartEnabled ? ImageStore.CheckIM_Start : ImageStore.CheckIM_Start_dis;
                    this.PropertyChangedNotify(() => ButtonStartImage, PropertyChanged);
                }
            }
        }

        private ImageSource m_buttonStartImage = ImageStore.CheckIM_Start_dis;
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

        private bool m_buttonStopEnabled;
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

                    this.PropertyChangedNotify(() => ButtonStopEnabled, PropertyChanged);
                    // Setting false puts the Stop icon back to CheckIM_Stop_dis, which is also its
                    // starting image.
                    ButtonStopImage = m_buttonStopEnabled ? ImageStore.CheckIM_Stop : ImageStore.CheckIM_Stop_dis;
                    this.PropertyChangedNotify(() => ButtonStopImage, PropertyChanged);
                }
            }
        }

        private ImageSource m_buttonStopImage = ImageStore.CheckIM_Stop_dis;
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

        private bool m_buttonReportsExportEnabled;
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

                    this.PropertyChangedNotify(() => ButtonReportsExportEnabled, PropertyChanged);
                    UpdateButtonReportsExportImageByTheme();
                }
            }
        }

        /// <summary>
        /// Like the other theme-dependent icons, this one starts on the dark disabled variant until
        /// the flag changes or a theme refresh runs.
        /// </summary>
        private ImageSource m_buttonReportsExportImage = ImageStore.CheckIM_ReportsExport_dark_dis;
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
        /// Chosen the same way as the other theme-dependent icons. A non-dark theme gives
        /// CheckIM_ReportsExport_light, or _light_dis when the flag is false.
        /// </summary>
        private void UpdateButtonReportsExportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonReportsExportImage = ButtonReportsExportEnabled ? ImageStore.CheckIM_ReportsExport_light : ImageStore.CheckIM_ReportsExport_light_dis;
            }
            else
            {
                ButtonReportsExportImage = ButtonReportsExportEnabled ? ImageStore.CheckIM_ReportsExport_dark : ImageStore.CheckIM_ReportsExport_dark_dis;
            }
            this.PropertyChangedNotify(() => ButtonReportsExportImage, PropertyChanged);
        }

        /// <summary>
        /// Uses a single pair of icons, so the theme has no effect on this button.
        /// </summary>
        private bool m_buttonAllowSelectedEnabled;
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

                    this.PropertyChangedNotify(() => ButtonAllowSelectedEnabled, PropertyChanged);
                    ButtonAllowSelectedImage = m_buttonAllowSelectedEnabled ? ImageStore.CheckIM_AllowSelected : ImageStore.CheckIM_AllowSelected_dis;
                    this.PropertyChangedNotify(() => ButtonAllowSelectedImage, PropertyChanged);
                }
            }
        }

        private ImageSource m_buttonAllowSelectedImage = ImageStore.CheckIM_AllowSelected_dis;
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

        private bool m_buttonSelectFromModelEnabled;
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

                    this.PropertyChangedNotify(() => ButtonSelectFromModelEnabled, PropertyChanged);
                    UpdateButtonSelectFromModelImageByTheme();
                }
            }
        }

        /// <summary>
        /// Starts on the dark disabled variant, whatever the theme is at creation.
        /// </summary>
        private ImageSource m_buttonSelectFromModelImage = ImageStore.CheckIM_SelectFromModel_dark_dis;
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
        /// The last of the five theme-dependent update methods. UpdateIconsByTheme calls each of
        /// them once.
        /// </summary>
        private void UpdateButtonSelectFromModelImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonSelectFromModelImage = ButtonSelectFromModelEnabled ? ImageStore.CheckIM_SelectFromModel_light : ImageStore.CheckIM_SelectFromModel_light_dis;
            }
            else
            {
                ButtonSelectFromModelImage = ButtonSelectFromModelEnabled ? ImageStore.CheckIM_SelectFromModel_dark : ImageStore.CheckIM_SelectFromModel_dark_dis;
            }
            this.PropertyChangedNotify(() => ButtonSelectFromModelImage, PropertyChanged);
        }

        /// <summary>
        /// The only flag with no icon, so its setter raises just one change notification.
        /// </summary>
        private bool m_checkBoxesShowResultsEnabled;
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
                    this.PropertyChangedNotify(() => CheckBoxesShowResultsEnabled, PropertyChanged);
                }
            }
        }

        #endregion

        #region CheckBase buttons

        /// <summary>
        /// Starts true, so the report button begins enabled, and its icon field below starts on the
        /// enabled Panel image.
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

                    this.PropertyChangedNotify(() => ButtonReportEnabled, PropertyChanged);
                    // Uses the Panel images rather than a CheckIM icon. Setting the flag false
                    // switches to Panel_dis.
                    ButtonReportImage = m_buttonReportEnabled ? ImageStore.Panel : ImageStore.Panel_dis;
                    this.PropertyChangedNotify(() => ButtonReportImage, PropertyChanged);
                }
            }
        }

        private ImageSource m_buttonReportImage = ImageStore.Panel;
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
        /// Starts false, with the disabled exchange icon.
        /// </summary>
        private bool m_buttonExchangeEnabled;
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

                    this.PropertyChangedNotify(() => ButtonExchangeEnabled, PropertyChanged);
                    ButtonExchangeImage = m_buttonExchangeEnabled ? ImageStore.CheckIM_Exchange : ImageStore.CheckIM_Exchange_dis;
                    this.PropertyChangedNotify(() => ButtonExchangeImage, PropertyChanged);
                }
            }
        }

        private ImageSource m_buttonExchangeImage = ImageStore.CheckIM_Exchange_dis;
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
        #endregion

        /// <summary>
        /// Re-picks the five theme-dependent icons from the flags as they stand and raises a change
        /// for each one, without touching any flag. Call it after the theme changes. Icons with a
        /// single pair, such as Help, Start, Stop or Report, are not refreshed, because their
        /// images do not vary by theme.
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
