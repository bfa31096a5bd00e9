/*
 * Keeps the enabled state and the current icon of each toolbar button of a checking panel, for WPF
 * binding through INotifyPropertyChanged. CheckIMButtonStateProvider exposes one shared instance.
 * Changing a button's enabled flag raises a notification for the flag, then chooses the matching
 * icon and notifies for that too. Four buttons use a single enabled/disabled icon pair. The other
 * five choose between light and dark variants by asking ThemeProvider.Theme.IsDark(), and
 * UpdateIconsByTheme recomputes those five after a theme switch. The icon setters are private, so
 * icons only follow the flags and the theme.
 */
using System.CodeDom;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace DalmeDex.CheckIM
{
    /// <summary>
    /// Static holder, so all code that reads ButtonState shares one CheckIMButtonState created once
    /// for the process.
    /// </summary>
    public static class CheckIMButtonStateProvider
    {
        public static CheckIMButtonState ButtonState => m_buttonState;

        /// <summary>
        /// Every flag starts false, so every button starts disabled with a disabled icon; the
        /// themed buttons start with the dark variant.
        /// </summary>
        private static CheckIMButtonState m_buttonState = new CheckIMButtonState();
    }
    /// <summary>
    /// Each of the nine buttons follows one pattern: a private bool, a public Enabled property
    /// whose setter acts only on a real change, and an ImageSource property with a private setter
    /// that bindings read.
    /// </summary>
    public class CheckIMButtonState : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through Utils.PropertyChangedNotify for both the Enabled flags and the icon
        /// properties; the icon setters themselves never raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// кнопка добавления папки
        /// </summary>
        #region #ButtonFolderAdd
        private bool m_buttonFolderAddEnabled = false;
        public bool ButtonFolderAddEnabled
        {
            get => m_buttonFolderAddEnabled;
            set
            {
                // Setting the current value again returns at once, with no notification and no
                // icon refresh.
                if (m_buttonFolderAddEnabled != value)
                {
                    m_buttonFolderAddEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonFolderAddEnabled,
                        PropertyChanged
                        );

                    // This icon depends only on the flag and not on the theme, so
                    // UpdateIconsByTheme leaves this button alone.
                    ButtonFolderAddImage = m_buttonFolderAddEnabled ?
                        ImageStore.CheckIM_FolderAdd : ImageStore.CheckIM_FolderAdd_dis;

                    // The icon notification follows the flag notification, so listeners receive
                    // the flag change first and the new image second.
                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonFolderAddImage,
                        PropertyChanged
                        );
                }
            }
        }
        /// <summary>
        /// Starts as the disabled icon to match the false initial flag.
        /// </summary>
        private ImageSource m_buttonFolderAddImage = ImageStore.CheckIM_FolderAdd_dis;
        public ImageSource ButtonFolderAddImage
        {
            get => m_buttonFolderAddImage;
            // Private and silent. Only ButtonFolderAddEnabled assigns it, and that setter raises
            // the icon notification after assigning here.
            private set
            {
                m_buttonFolderAddImage = value;
            }
        }
        #endregion
        /// <summary>
        /// кнопка добавления правила
        /// </summary>
        #region #ButtonRuleAdd
        private bool m_buttonRuleAddEnabled = false;
        public bool ButtonRuleAddEnabled
        {
            get => m_buttonRuleAddEnabled;
            set
            {
                if (m_buttonRuleAddEnabled != value)
                {
                    m_buttonRuleAddEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonRuleAddEnabled,
                        PropertyChanged
                        );

                    // The themed helper both picks the icon and notifies, so no separate icon
                    // notification follows here, unlike the single-pair buttons.
                    UpdateButtonRuleAddImageByTheme();
                }
            }
        }
        /// <summary>
        /// Starts as the dark disabled icon whatever the current theme. A light icon appears only
        /// after the Enabled setter changes the flag or UpdateIconsByTheme runs.
        /// </summary>
        private ImageSource m_buttonRuleAddImage = ImageStore.CheckIM_RuleAdd_dark_dis;
        public ImageSource ButtonRuleAddImage
        {
            get => m_buttonRuleAddImage;
            private set
            {
                m_buttonRuleAddImage = value;
            }
        }
        /// <summary>
        /// Picks one of four icons from two inputs, theme and flag. For example, a light theme with
        /// the flag true gives CheckIM_RuleAdd_light, and a dark theme with the flag false gives
        /// CheckIM_RuleAdd_dark_dis. It notifies on every call, even when the chosen icon equals
        /// the current one.
        /// </summary>
        private void UpdateButtonRuleAddImageByTheme()
        {
            // Any theme for which IsDark returns false takes the light icons.
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonRuleAddImage = ButtonRuleAddEnabled ?
                    ImageStore.CheckIM_RuleAdd_light :
                    ImageStore.CheckIM_RuleAdd_light_dis;
            }
            else
            {
                ButtonRuleAddImage = ButtonRuleAddEnabled ?
                    ImageStore.CheckIM_RuleAdd_dark :
                    ImageStore.CheckIM_RuleAdd_dark_dis;
            }

            Utils.PropertyChangedNotify(
                this,
                () => ButtonRuleAddImage,
                PropertyChanged
                );
        }
        #endregion
        /// <summary>
        /// кнопка удаления текущего элемента: правила или папки
        /// </summary>
        #region #ButtonDelete
        private bool m_buttonDeleteEnabled = false;
        public bool ButtonDeleteEnabled
        {
            get => m_buttonDeleteEnabled;
            set
            {
                if (m_buttonDeleteEnabled != value)
                {
                    m_buttonDeleteEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonDeleteEnabled,
                        PropertyChanged
                        );

                    // Theme-independent pair, like the folder-add button: one enabled icon and one
                    // disabled icon.
                    ButtonDeleteImage = m_buttonDeleteEnabled ?
                        ImageStore.CheckIM_Delete : ImageStore.CheckIM_Delete_dis;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonDeleteImage,
                        PropertyChanged
                        );
                }
            }
        }
        /// <summary>
        /// Disabled icon at start, matching the false flag.
        /// </summary>
        private ImageSource m_buttonDeleteImage = ImageStore.CheckIM_Delete_dis;
        public ImageSource ButtonDeleteImage
        {
            get => m_buttonDeleteImage;
            private set
            {
                m_buttonDeleteImage = value;
            }
        }
        #endregion
        /// <summary>
        /// кнопка импорта правил
        /// </summary>
        #region #ButtonRulesImport
        private bool m_buttonRulesImportEnabled = false;
        public bool ButtonRulesImportEnabled
        {
            get => m_buttonRulesImportEnabled;
            set
            {
                if (m_buttonRulesImportEnabled != value)
                {
                    m_buttonRulesImportEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonRulesImportEnabled,
                        PropertyChanged
                        );

                    // Delegates to the theme helper, which assigns the icon and raises its
                    // notification itself.
                    UpdateButtonRulesImportImageByTheme();
                }
            }
        }
        /// <summary>
        /// Dark disabled until the flag changes or a theme refresh runs, even under a light theme.
        /// </summary>
        private ImageSource m_buttonRulesImportImage = ImageStore.CheckIM_RulesImport_dark_dis;
        public ImageSource ButtonRulesImportImage
        {
            get => m_buttonRulesImportImage;
            private set
            {
                m_buttonRulesImportImage = value;
            }
        }
        /// <summary>
        /// Same four-way choice as the rule-add helper: IsDark selects the light or dark set, then
        /// the flag selects the enabled or disabled icon.
        /// </summary>
        private void UpdateButtonRulesImportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonRulesImportImage = ButtonRulesImportEnabled ?
                    ImageStore.CheckIM_RulesImport_light :
                    ImageStore.CheckIM_RulesImport_light_dis;
            }
            else
            {
                ButtonRulesImportImage = ButtonRulesImportEnabled ?
                    ImageStore.CheckIM_RulesImport_dark :
                    ImageStore.CheckIM_RulesImport_dark_dis;
            }

            Utils.PropertyChangedNotify(
                this,
                () => ButtonRulesImportImage,
                PropertyChanged
                );
        }
        #endregion
        /// <summary>
        /// кнопка экспорта правил
        /// </summary>
        #region #ButtonRulesExport
        private bool m_buttonRulesExportEnabled = false;
        public bool ButtonRulesExportEnabled
        {
            get => m_buttonRulesExportEnabled;
            set
            {
                if (m_buttonRulesExportEnabled != value)
                {
                    m_buttonRulesExportEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonRulesExportEnabled,
                        PropertyChanged
                        );

                    // Icon choice and its notification happen inside the theme helper.
                    UpdateButtonRulesExportImageByTheme();
                }
            }
        }
        private ImageSource m_buttonRulesExportImage = ImageStore.CheckIM_RulesExport_dark_dis;
        public ImageSource ButtonRulesExportImage
        {
            get => m_buttonRulesExportImage;
            private set
            {
                m_buttonRulesExportImage = value;
            }
        }
        /// <summary>
        /// Light/dark by IsDark, then enabled/disabled by ButtonRulesExportEnabled. A notification
        /// is raised even when the icon is unchanged.
        /// </summary>
        private void UpdateButtonRulesExportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonRulesExportImage = ButtonRulesExportEnabled ?
                    ImageStore.CheckIM_RulesExport_light :
                    ImageStore.CheckIM_RulesExport_light_dis;
            }
            else
            {
                ButtonRulesExportImage = ButtonRulesExportEnabled ?
                    ImageStore.CheckIM_RulesExport_dark :
                    ImageStore.CheckIM_RulesExport_dark_dis;
            }

            Utils.PropertyChangedNotify(
                this,
                () => ButtonRulesExportImage,
                PropertyChanged
                );
        }
        #endregion
        /// <summary>
        /// кнопка запуска текущей проверки
        /// </summary>
        #region #ButtonStart
        private bool m_buttonStartEnabled = false;
        public bool ButtonStartEnabled
        {
            get => m_buttonStartEnabled;
            set
            {
                if (m_buttonStartEnabled != value)
                {
                    m_buttonStartEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonStartEnabled,
                        PropertyChanged
                        );

                    // Start uses one icon pair for both themes.
                    ButtonStartImage = m_buttonStartEnabled ?
                        ImageStore.CheckIM_Start : ImageStore.CheckIM_Start_dis;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonStartImage,
                        PropertyChanged
                        );
                }
            }
        }
        private ImageSource m_buttonStartImage = ImageStore.CheckIM_Start_dis;
        public ImageSource ButtonStartImage
        {
            get => m_buttonStartImage;
            private set
            {
                m_buttonStartImage = value;
            }
        }
        #endregion
        /// <summary>
        /// кнопка экспорта результатов
        /// </summary>
        #region #ButtonReportsExport
        private bool m_buttonReportsExportEnabled = false;
        public bool ButtonReportsExportEnabled
        {
            get => m_buttonReportsExportEnabled;
            set
            {
                if (m_buttonReportsExportEnabled != value)
                {
                    m_buttonReportsExportEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonReportsExportEnabled,
                        PropertyChanged
                        );

                    // Refreshes the themed icon, which raises its own notification.
                    UpdateButtonReportsExportImageByTheme();
                }
            }
        }
        private ImageSource m_buttonReportsExportImage = ImageStore.CheckIM_ReportsExport_dark_dis;
        public ImageSource ButtonReportsExportImage
        {
            get => m_buttonReportsExportImage;
            private set
            {
                m_buttonReportsExportImage = value;
            }
        }
        /// <summary>
        /// Same four-way choice and unconditional notification as the other themed helpers.
        /// </summary>
        private void UpdateButtonReportsExportImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonReportsExportImage = ButtonReportsExportEnabled ?
                    ImageStore.CheckIM_ReportsExport_light :
                    ImageStore.CheckIM_ReportsExport_light_dis;
            }
            else
            {
                ButtonReportsExportImage = ButtonReportsExportEnabled ?
                    ImageStore.CheckIM_ReportsExport_dark :
                    ImageStore.CheckIM_ReportsExport_dark_dis;
            }

            Utils.PropertyChangedNotify(
                this,
                () => ButtonReportsExportImage,
                PropertyChanged
                );
        }
        #endregion
        /// <summary>
        /// кнопка разрешения выделения элементов в просмотрщике
        /// </summary>
        #region #ButtonAllowSelected 
        private bool m_buttonAllowSelectedEnabled = false;
        public bool ButtonAllowSelectedEnabled
        {
            get => m_buttonAllowSelectedEnabled;
            set
            {
                if (m_buttonAllowSelectedEnabled != value)
                {
                    m_buttonAllowSelectedEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonAllowSelectedEnabled,
                        PropertyChanged
                        );

                    // One icon pair for both themes, chosen only from the flag.
                    ButtonAllowSelectedImage = m_buttonAllowSelectedEnabled ?
                        ImageStore.CheckIM_AllowSelected : ImageStore.CheckIM_AllowSelected_dis;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonAllowSelectedImage,
                        PropertyChanged
                        );
                }
            }
        }
        private ImageSource m_buttonAllowSelectedImage = ImageStore.CheckIM_AllowSelected_dis;
        public ImageSource ButtonAllowSelectedImage
        {
            get => m_buttonAllowSelectedImage;
            private set
            {
                m_buttonAllowSelectedImage = value;
            }
        }
        #endregion
        /// <summary>
        /// кнопка выделения объектов по результатам текущей проверки в открытом файле документа
        /// </summary>
        #region #ButtonSelectFromModel
        private bool m_buttonSelectFromModelEnabled = false;
        public bool ButtonSelectFromModelEnabled
        {
            get => m_buttonSelectFromModelEnabled;
            set
            {
                if (m_buttonSelectFromModelEnabled != value)
                {
                    m_buttonSelectFromModelEnabled = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ButtonSelectFromModelEnabled,
                        PropertyChanged
                        );

                    // Refreshes the themed icon, which raises its own notification.
                    UpdateButtonSelectFromModelImageByTheme();
                }
            }
        }
        private ImageSource m_buttonSelectFromModelImage = ImageStore.CheckIM_SelectFromModel_dark_dis;
        public ImageSource ButtonSelectFromModelImage
        {
            get => m_buttonSelectFromModelImage;
            private set
            {
                m_buttonSelectFromModelImage = value;
            }
        }
        /// <summary>
        /// Light or dark by IsDark, then enabled or disabled by ButtonSelectFromModelEnabled. Each
        /// call notifies for ButtonSelectFromModelImage.
        /// </summary>
        private void UpdateButtonSelectFromModelImageByTheme()
        {
            if (ThemeProvider.Theme.IsDark() == false)
            {
                ButtonSelectFromModelImage = ButtonSelectFromModelEnabled ?
                    ImageStore.CheckIM_SelectFromModel_light :
                    ImageStore.CheckIM_SelectFromModel_light_dis;
            }
            else
            {
                ButtonSelectFromModelImage = ButtonSelectFromModelEnabled ?
                    ImageStore.CheckIM_SelectFromModel_dark :
                    ImageStore.CheckIM_SelectFromModel_dark_dis;
            }

            Utils.PropertyChangedNotify(
                this,
                () => ButtonSelectFromModelImage,
                PropertyChanged
                );
        }
        #endregion
        /// <summary>
        /// обновляет иконки кнопок по теме
        /// </summary>
        public void UpdateIconsByTheme()
        {
            // Refreshes only the five themed buttons; the four single-pair icons don't depend on
            // the theme. Each call raises an icon notification even if nothing changed, and the
            // enabled flags stay as they are.
            UpdateButtonRuleAddImageByTheme();
            UpdateButtonRulesImportImageByTheme();
            UpdateButtonRulesExportImageByTheme();
            UpdateButtonReportsExportImageByTheme();
            UpdateButtonSelectFromModelImageByTheme();
        }
    }
}
