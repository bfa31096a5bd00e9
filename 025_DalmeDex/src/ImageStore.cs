using System.Windows.Media;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Wpf.Media;
using DalmeDex.Properties;

namespace DalmeDex {
    #region class ImageStore

    /// <summary>Класс ImageStore является хранилищем изображений.</summary>
    public static partial class ImageStore {

        private static ImageSource ConvertBitmapToImageSource(System.Drawing.Bitmap bitmap) => McImageService.ConvertGDIPlusBitmapToImageSource(bitmap);

        #region Private constant members

        /// <summary>Идентификатор изображений "Справка".</summary>
        static int m_help_id = 0; // Размер 24.

        /// <summary>Идентификатор изображения "Папка".</summary>
        static int m_folder_id = 280; // Размер 24.

        /// <summary>Идентификатор изображения "Открыть папку".</summary>
        static int m_openFolder_id = 207; // Размер 24.

        /// <summary>Идентификатор изображения "Экспорт списка".</summary>
        static int m_listExport_id = 212; // Размер 24.

        /// <summary>Идентификатор изображения "Обновить".</summary>
        static int m_update_id = 1; // Размер 24.

        /// <summary>Идентификатор изображения "Удалить".</summary>
        static int m_delete_id = 3; // Размер 24.

        /// <summary>Идентификатор изображения "Настройки".</summary>
        static int m_settings_id = 72; // Размер 24.

        /// <summary>Идентификатор изображения "Лупа".</summary>
        static int m_lens_id = 242; // Размер 24.

        /// <summary>Идентификатор изображения "Глаз".</summary>
        static int m_eye_id = 526; // Размер 24.

        /// <summary>Идентификатор изображения "Глаз один".</summary>
        static int m_eyeOne_id = 680; // Размер 24.

        /// <summary>Идентификатор изображения "Группировка списка".</summary>
        static int m_grouping_id = 436; // Размер 24.

        /// <summary>Идентификатор изображения "Область панели".</summary>
        static int m_panel_id = 437; // Размер 24.

        /// <summary>Идентификатор изображения "Узел по умолчанию".</summary>
        static int m_defaultNode_id = 331; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Этаж".</summary>
        static int m_storeyNode_id = 396; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Стена".</summary>
        static int m_wallNode_id = 644; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Окно".</summary>
        static int m_windowNode_id = 645; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Дверь".</summary>
        static int m_doorNode_id = 646; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Колонна".</summary>
        static int m_columnNode_id = 647; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Лестница".</summary>
        static int m_stairNode_id = 648; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Помещение".</summary>
        static int m_spaceNode_id = 366; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Плита".</summary>
        static int m_slabNode_id = 650; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Кровля".</summary>
        static int m_roofNode_id = 672; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Здание".</summary>
        static int m_buildingNode_id = 521; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Участок".</summary>
        static int m_siteNode_id = 291; // Размер 24.

        /// <summary>Идентификатор изображения "Узел Проект".</summary>
        static int m_projectNode_id = 575; // Размер 24.

        /// <summary>Идентификатор изображения "Копировать".</summary>
        static int m_copy_id = 231; // Размер 24.

        #endregion

        #region Private static members

        #region Встроенные изображения
        /// <summary> Изображение "Справка" </summary>
        static ImageSource m_help;

        /// <summary> Изображение "Справка" не активно</summary>
        static ImageSource m_help_dis;

        /// <summary> Изображение "Папка" </summary>
        static ImageSource m_folder;

        /// <summary> Изображение "Папка" не активно</summary>
        static ImageSource m_folder_dis;

        /// <summary> Изображение "Открыть папку" </summary>
        static ImageSource m_openFolder;

        /// <summary> Изображение "Открыть папку" не активно</summary>
        static ImageSource m_openFolder_dis;

        /// <summary> Изображение "Экспорт списка" </summary>
        static ImageSource m_listExport;

        /// <summary> Изображение "Экспорт списка" не активно</summary>
        static ImageSource m_listExport_dis;

        /// <summary> Изображение "Импорт списка" </summary>
        static ImageSource m_listImport;

        /// <summary> Изображение "Импорт списка" не активно</summary>
        static ImageSource m_listImport_dis;

        /// <summary> Изображение "Обновить" </summary>
        static ImageSource m_update;

        /// <summary> Изображение "Обновить" не активно</summary>
        static ImageSource m_update_dis;

        /// <summary> Изображение "Удалить" </summary>
        static ImageSource m_delete;

        /// <summary> Изображение "Удалить" не активно</summary>
        static ImageSource m_delete_dis;

        /// <summary> Изображение "Настройки" </summary>
        static ImageSource m_settings;

        /// <summary> Изображение "Настройки" не активно</summary>
        static ImageSource m_settings_dis;

        /// <summary> Изображение "Лупа" </summary>
        static ImageSource m_lens;

        /// <summary> Изображение "Лупа" не активно</summary>
        static ImageSource m_lens_dis;

        /// <summary> Изображение "Глаз" </summary>
        static ImageSource m_eye;

        /// <summary> Изображение "Глаз" не активно</summary>
        static ImageSource m_eye_dis;

        /// <summary> Изображение "Глаз один" </summary>
        static ImageSource m_eyeOne;

        /// <summary> Изображение "Глаз один" не активно</summary>
        static ImageSource m_eyeOne_dis;

        /// <summary> Изображение "Группировка списка" </summary>
        static ImageSource m_grouping;

        /// <summary> Изображение "Группировка списка" не активно</summary>
        static ImageSource m_grouping_dis;

        /// <summary> Изображение "Предупреждение" </summary>
        static ImageSource m_warning;

        /// <summary> Изображение "Область панели" </summary>
        static ImageSource m_panel;

        /// <summary> Изображение "Область панели" не активно</summary>
        static ImageSource m_panel_dis;

        /// <summary> Изображение "Узел по умолчанию" </summary>
        static ImageSource m_defaultNode;

        /// <summary> Изображение "Узел по умолчанию" не активно</summary>
        static ImageSource m_defaultNode_dis;

        /// <summary> Изображение "Узел Этаж" </summary>
        static ImageSource m_storeyNode;

        /// <summary> Изображение "Узел Этаж" не активно</summary>
        static ImageSource m_storeyNode_dis;

        /// <summary> Изображение "Узел Стена" </summary>
        static ImageSource m_wallNode;

        /// <summary> Изображение "Узел Стена" не активно</summary>
        static ImageSource m_wallNode_dis;

        /// <summary> Изображение "Узел Окно" </summary>
        static ImageSource m_windowNode;

        /// <summary> Изображение "Узел Окно" не активно</summary>
        static ImageSource m_windowNode_dis;

        /// <summary> Изображение "Узел Дверь" </summary>
        static ImageSource m_doorNode;

        /// <summary> Изображение "Узел Дверь" не активно</summary>
        static ImageSource m_doorNode_dis;

        /// <summary> Изображение "Узел Колонна" </summary>
        static ImageSource m_columnNode;

        /// <summary> Изображение "Узел Колонна" не активно</summary>
        static ImageSource m_columnNode_dis;

        /// <summary> Изображение "Узел Лестница" </summary>
        static ImageSource m_stairNode;

        /// <summary> Изображение "Узел Лестница" не активно</summary>
        static ImageSource m_stairNode_dis;

        /// <summary> Изображение "Узел Помещение" </summary>
        static ImageSource m_spaceNode;

        /// <summary> Изображение "Узел Помещение" не активно</summary>
        static ImageSource m_spaceNode_dis;

        /// <summary> Изображение "Узел Плита" </summary>
        static ImageSource m_slabNode;

        /// <summary> Изображение "Узел Плита" не активно</summary>
        static ImageSource m_slabNode_dis;

        /// <summary> Изображение "Узел Кровля" </summary>
        static ImageSource m_roofNode;

        /// <summary> Изображение "Узел Кровля" не активно</summary>
        static ImageSource m_roofNode_dis;

        /// <summary> Изображение "Узел Здание" </summary>
        static ImageSource m_buildingNode;

        /// <summary> Изображение "Узел Здание" не активно</summary>
        static ImageSource m_buildingNode_dis;

        /// <summary> Изображение "Узел Участок" </summary>
        static ImageSource m_siteNode;

        /// <summary> Изображение "Узел Участок" не активно</summary>
        static ImageSource m_siteNode_dis;

        /// <summary> Изображение "Узел Проект" </summary>
        static ImageSource m_projectNode;

        /// <summary> Изображение "Узел Проект" не активно</summary>
        static ImageSource m_projectNode_dis;

        /// <summary> Изображение "Копировать" </summary>
        static ImageSource m_copy;

        /// <summary> Изображение "Копировать" не активно</summary>
        static ImageSource m_copy_dis;

        /// <summary> Изображение "Быстрый доступ. Импорт списка параметров" </summary>
        static ImageSource m_checkIM_folderAdd;

        /// <summary> Изображение "Быстрый доступ. Импорт списка параметров" не активно</summary>
        static ImageSource m_checkIM_folderAdd_dis;

        /// <summary> Изображение "Быстрый доступ. Добавить правило" </summary>
        static ImageSource m_checkIM_ruleAdd_dark;

        /// <summary> Изображение "Быстрый доступ. Добавить правило" не активно</summary>
        static ImageSource m_checkIM_ruleAdd_dark_dis;

        /// <summary> Изображение "Быстрый доступ. Добавить правило" </summary>
        static ImageSource m_checkIM_ruleAdd_light;

        /// <summary> Изображение "Быстрый доступ. Добавить правило" не активно</summary>
        static ImageSource m_checkIM_ruleAdd_light_dis;

        /// <summary> Изображение "Быстрый доступ. Удалить" </summary>
        static ImageSource m_checkIM_delete;

        /// <summary> Изображение "Быстрый доступ. Удалить" не активно</summary>
        static ImageSource m_checkIM_delete_dis;

        /// <summary> Изображение "Быстрый доступ. Симпорт работающих правил" </summary>
        static ImageSource m_checkIM_rulesImport_dark;

        /// <summary> Изображение "Быстрый доступ. Симпорт работающих правил" не активно</summary>
        static ImageSource m_checkIM_rulesImport_dark_dis;

        /// <summary> Изображение "Быстрый доступ. Симпорт правил" </summary>
        static ImageSource m_checkIM_rulesImport_light;

        /// <summary> Изображение "Быстрый доступ. Симпорт правил" не активно</summary>
        static ImageSource m_checkIM_rulesImport_light_dis;

        /// <summary> Изображение "Быстрый доступ. Экспорт работающих правил" </summary>
        static ImageSource m_checkIM_rulesExport_dark;

        /// <summary> Изображение "Быстрый доступ. Экспорт работающих правил" не активно</summary>
        static ImageSource m_checkIM_rulesExport_dark_dis;

        /// <summary> Изображение "Быстрый доступ. Экспорт правил" </summary>
        static ImageSource m_checkIM_rulesExport_light;

        /// <summary> Изображение "Быстрый доступ. Экспорт правил" не активно</summary>
        static ImageSource m_checkIM_rulesExport_light_dis;

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" </summary>
        static ImageSource m_checkIM_reportsExport_dark;

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" не активно</summary>
        static ImageSource m_checkIM_reportsExport_dark_dis;

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" </summary>
        static ImageSource m_checkIM_reportsExport_light;

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" не активно</summary>
        static ImageSource m_checkIM_reportsExport_light_dis;

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" </summary>
        static ImageSource m_checkIM_start;

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" не активно</summary>
        static ImageSource m_checkIM_start_dis;

        /// <summary> Изображение "Быстрый доступ. Остановить проверку" </summary>
        static ImageSource m_checkIM_stop;

        /// <summary> Изображение "Быстрый доступ. Остановить проверку" не активно</summary>
        static ImageSource m_checkIM_stop_dis;

        /// <summary> Изображение "Быстрый доступ. Выбор объектов" </summary>
        static ImageSource m_checkIM_allowSelected;

        /// <summary> Изображение "Быстрый доступ. Выбор объектов" не активно</summary>
        static ImageSource m_checkIM_allowSelected_dis;

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" </summary>
        static ImageSource m_checkIM_selectFromModel_dark;

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" не активно</summary>
        static ImageSource m_checkIM_selectFromModel_dark_dis;

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" </summary>
        static ImageSource m_checkIM_selectFromModel_light;

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" не активно</summary>
        static ImageSource m_checkIM_selectFromModel_light_dis;

        /// <summary> Изображение "Быстрый доступ. Заголовок IFC" </summary>
        static ImageSource m_checkIM_ifc;

        /// <summary> Изображение "Быстрый доступ. Заголовок FLAT" </summary>
        static ImageSource m_checkIM_flat;

        /// <summary> Изображение "Быстрый доступ. Заголовок OTHER" </summary>
        static ImageSource m_checkIM_other;

         /// <summary> Изображение "Быстрый доступ. Обмен" </summary>
        static ImageSource m_checkIM_exchange;

          /// <summary> Изображение "Быстрый доступ. Обмен" не активно</summary>
        static ImageSource m_checkIM_exchange_dis;
        #endregion

        #endregion

        #region Public static properties

        #region Встроенные изображения

        /// <summary> Изображение "Справка" </summary>
        public static ImageSource Help {
            get {
                // The null check is the only cache test, so a loader result of null is never kept
                // and every later read of this property calls the image service again.
                if (m_help == null) {
                    // The common image is fetched by numeric id from the host's shared icon set,
                    // and the same id is passed to the greyed-out call in Help_dis, so the two
                    // pictures always come from one source entry.
                    m_help = McImageService.GetCommonImage(m_help_id);
                }

                // After the first non-null load the same ImageSource instance is handed to every
                // caller, so anything that alters the returned object alters it for every button
                // that shows it.
                return m_help;
            }
        }

        /// <summary> Изображение "Справка" не активно</summary>
        public static ImageSource Help_dis {
            get {
                if (m_help_dis == null) {
                    // The greyed-out picture is a separate request with the same id and a separate
                    // cache field, so reading Help_dis never loads or touches the ready picture in
                    // m_help.
                    m_help_dis = McImageService.GetCommonGrayedOutImage(m_help_id);
                }

                return m_help_dis;
            }
        }

        /// <summary> Изображение "Папка" </summary>
        public static ImageSource Folder {
            get {
                if (m_folder == null) {
                    // The folder icon and the open-folder icon below use different ids, so
                    // changing one id leaves the other picture unchanged.
                    m_folder = McImageService.GetCommonImage(m_folder_id);
                }

                return m_folder;
            }
        }

        /// <summary> Изображение "Папка" не активно</summary>
        public static ImageSource Folder_dis {
            get {
                if (m_folder_dis == null) {
                    // Shares m_folder_id with Folder; editing that id changes both the ready and
                    // the greyed-out folder pictures.
                    m_folder_dis = McImageService.GetCommonGrayedOutImage(m_folder_id);
                }

                return m_folder_dis;
            }
        }

        /// <summary> Изображение "Открыть папку" </summary>
        public static ImageSource OpenFolder {
            get {
                if (m_openFolder == null) {
                    // Open-folder is loaded lazily like the rest; nothing is fetched until a
                    // control first reads this property.
                    m_openFolder = McImageService.GetCommonImage(m_openFolder_id);
                }

                return m_openFolder;
            }
        }

        /// <summary> Изображение "Открыть папку" не активно</summary>
        public static ImageSource OpenFolder_dis {
            get {
                if (m_openFolder_dis == null) {
                    m_openFolder_dis = McImageService.GetCommonGrayedOutImage(m_openFolder_id);
                }

                return m_openFolder_dis;
            }
        }

        /// <summary> Изображение "Экспорт списка" </summary>
        public static ImageSource ListExport {
            get {
                if (m_listExport == null) {
                    // List export uses a host icon, while the matching list import below comes
                    // from bundled resources, so the two list actions are sourced differently.
                    m_listExport = McImageService.GetCommonImage(m_listExport_id);
                }

                return m_listExport;
            }
        }

        /// <summary> Изображение "Экспорт списка" не активно</summary>
        public static ImageSource ListExport_dis {
            get {
                if (m_listExport_dis == null) {
                    m_listExport_dis = McImageService.GetCommonGrayedOutImage(m_listExport_id);
                }

                return m_listExport_dis;
            }
        }

        /// <summary> Изображение "Импорт списка" </summary>
        public static ImageSource ListImport {
            get {
                if (m_listImport == null) {
                    // List import has no host id and is built from an embedded bitmap via
                    // ConvertBitmapToImageSource, so its look depends on the bundled resource
                    // rather than the host icon set.
                    m_listImport = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.list_import);
                }

                return m_listImport;
            }
        }

        /// <summary> Изображение "Импорт списка" не активно</summary>
        public static ImageSource ListImport_dis {
            get {
                if (m_listImport_dis == null) {
                    // The greyed-out import picture is a second bundled bitmap, not a derived one,
                    // so it must be kept in step with list_import by hand when the artwork
                    // changes.
                    m_listImport_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.list_import_dis);
                }

                return m_listImport_dis;
            }
        }

        /// <summary> Изображение "Обновить" </summary>
        public static ImageSource Update {
            get {
                if (m_update == null) {
                    // Update uses id 1, which sits next to Delete's id 3 in the host set; the ids
                    // are unrelated to the order of properties here.
                    m_update = McImageService.GetCommonImage(m_update_id);
                }

                return m_update;
            }
        }

        /// <summary> Изображение "Обновить" не активно</summary>
        public static ImageSource Update_dis {
            get {
                if (m_update_dis == null) {
                    m_update_dis = McImageService.GetCommonGrayedOutImage(m_update_id);
                }

                return m_update_dis;
            }
        }

        /// <summary> Изображение "Удалить" </summary>
        public static ImageSource Delete {
            get {
                if (m_delete == null) {
                    // Delete here is the host icon; CheckIM_Delete further down is a separate
                    // bundled picture for the quick access panel.
                    m_delete = McImageService.GetCommonImage(m_delete_id);
                }

                return m_delete;
            }
        }

        /// <summary> Изображение "Удалить" не активно</summary>
        public static ImageSource Delete_dis {
            get {
                if (m_delete_dis == null) {
                    m_delete_dis = McImageService.GetCommonGrayedOutImage(m_delete_id);
                }

                return m_delete_dis;
            }
        }

        /// <summary> Изображение "Настройки" </summary>
        public static ImageSource Settings {
            get {
                if (m_settings == null) {
                    // Settings is fetched only on first read, so opening a window that never shows
                    // the settings button costs no load.
                    m_settings = McImageService.GetCommonImage(m_settings_id);
                }

                return m_settings;
            }
        }

        /// <summary> Изображение "Настройки" не активно</summary>
        public static ImageSource Settings_dis {
            get {
                if (m_settings_dis == null) {
                    m_settings_dis = McImageService.GetCommonGrayedOutImage(m_settings_id);
                }

                return m_settings_dis;
            }
        }

        /// <summary> Изображение "Лупа" </summary>
        public static ImageSource Lens {
            get {
                if (m_lens == null) {
                    // The lens picture and its greyed-out form share m_lens_id.
                    m_lens = McImageService.GetCommonImage(m_lens_id);
                }

                return m_lens;
            }
        }

        /// <summary> Изображение "Лупа" не активно</summary>
        public static ImageSource Lens_dis {
            get {
                if (m_lens_dis == null) {
                    m_lens_dis = McImageService.GetCommonGrayedOutImage(m_lens_id);
                }

                return m_lens_dis;
            }
        }

        /// <summary> Изображение "Глаз" </summary>
        public static ImageSource Eye {
            get {
                if (m_eye == null) {
                    // Eye and EyeOne use different host ids, so they are two distinct pictures,
                    // not one picture at two states.
                    m_eye = McImageService.GetCommonImage(m_eye_id);
                }

                return m_eye;
            }
        }

        /// <summary> Изображение "Глаз" не активно</summary>
        public static ImageSource Eye_dis {
            get {
                if (m_eye_dis == null) {
                    m_eye_dis = McImageService.GetCommonGrayedOutImage(m_eye_id);
                }

                return m_eye_dis;
            }
        }

        /// <summary> Изображение "Глаз один" </summary>
        public static ImageSource EyeOne {
            get {
                if (m_eyeOne == null) {
                    // EyeOne has its own id and its own pair of cache fields, independent of Eye.
                    m_eyeOne = McImageService.GetCommonImage(m_eyeOne_id);
                }

                return m_eyeOne;
            }
        }

        /// <summary> Изображение "Глаз один" не активно</summary>
        public static ImageSource EyeOne_dis {
            get {
                if (m_eyeOne_dis == null) {
                    m_eyeOne_dis = McImageService.GetCommonGrayedOutImage(m_eyeOne_id);
                }

                return m_eyeOne_dis;
            }
        }

        /// <summary> Изображение "Группировка списка" </summary>
        public static ImageSource Grouping {
            get {
                if (m_grouping == null) {
                    // Grouping shares its id with Grouping_dis, so both states change together
                    // when the id is edited.
                    m_grouping = McImageService.GetCommonImage(m_grouping_id);
                }

                return m_grouping;
            }
        }

        /// <summary> Изображение "Группировка списка" не активно</summary>
        public static ImageSource Grouping_dis {
            get {
                if (m_grouping_dis == null) {
                    m_grouping_dis = McImageService.GetCommonGrayedOutImage(m_grouping_id);
                }

                return m_grouping_dis;
            }
        }

        /// <summary> Изображение "Предупреждение" </summary>
        public static ImageSource Warning {
            get {
                if (m_warning == null) {
                    // Warning is the only bundled picture in the general group with no greyed-out
                    // variant; a disabled control showing it gets no matching dim picture from
                    // this class.
                    m_warning = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.warning);
                }

                return m_warning;
            }
        }

        /// <summary> Изображение "Область панели" </summary>
        public static ImageSource Panel {
            get {
                if (m_panel == null) {
                    // The panel picture and its greyed-out pair both depend on m_panel_id.
                    m_panel = McImageService.GetCommonImage(m_panel_id);
                }

                return m_panel;
            }
        }

        /// <summary> Изображение "Область панели" не активно</summary>
        public static ImageSource Panel_dis {
            get {
                if (m_panel_dis == null) {
                    m_panel_dis = McImageService.GetCommonGrayedOutImage(m_panel_id);
                }

                return m_panel_dis;
            }
        }

        /// <summary> Изображение "Узел по умолчанию" </summary>
        public static ImageSource DefaultNode {
            get {
                if (m_defaultNode == null) {
                    // The default node picture is the fallback choice for tree nodes without a
                    // picture of their own; it is a host icon like the typed nodes.
                    m_defaultNode = McImageService.GetCommonImage(m_defaultNode_id);
                }

                return m_defaultNode;
            }
        }

        /// <summary> Изображение "Узел по умолчанию" не активно</summary>
        public static ImageSource DefaultNode_dis {
            get {
                if (m_defaultNode_dis == null) {
                    m_defaultNode_dis = McImageService.GetCommonGrayedOutImage(m_defaultNode_id);
                }

                return m_defaultNode_dis;
            }
        }

        /// <summary> Изображение "Узел Этаж" </summary>
        public static ImageSource StoreyNode {
            get {
                if (m_storeyNode == null) {
                    // Storey node loads from the host set by m_storeyNode_id.
                    m_storeyNode = McImageService.GetCommonImage(m_storeyNode_id);
                }

                return m_storeyNode;
            }
        }

        /// <summary> Изображение "Узел Этаж" не активно</summary>
        public static ImageSource StoreyNode_dis {
            get {
                if (m_storeyNode_dis == null) {
                    m_storeyNode_dis = McImageService.GetCommonGrayedOutImage(m_storeyNode_id);
                }

                return m_storeyNode_dis;
            }
        }

        /// <summary> Изображение "Узел Стена" </summary>
        public static ImageSource WallNode {
            get {
                if (m_wallNode == null) {
                    // Wall, window, door, column and stair use consecutive ids from 644 to 648,
                    // but each property reads its own field, so none relies on that sequence.
                    m_wallNode = McImageService.GetCommonImage(m_wallNode_id);
                }

                return m_wallNode;
            }
        }

        /// <summary> Изображение "Узел Стена" не активно</summary>
        public static ImageSource WallNode_dis {
            get {
                if (m_wallNode_dis == null) {
                    m_wallNode_dis = McImageService.GetCommonGrayedOutImage(m_wallNode_id);
                }

                return m_wallNode_dis;
            }
        }

        /// <summary> Изображение "Узел Окно" </summary>
        public static ImageSource WindowNode {
            get {
                if (m_windowNode == null) {
                    // Window node is fetched lazily from the host set by its own id.
                    m_windowNode = McImageService.GetCommonImage(m_windowNode_id);
                }

                return m_windowNode;
            }
        }

        /// <summary> Изображение "Узел Окно" не активно</summary>
        public static ImageSource WindowNode_dis {
            get {
                if (m_windowNode_dis == null) {
                    m_windowNode_dis = McImageService.GetCommonGrayedOutImage(m_windowNode_id);
                }

                return m_windowNode_dis;
            }
        }

        /// <summary> Изображение "Узел Дверь" </summary>
        public static ImageSource DoorNode {
            get {
                if (m_doorNode == null) {
                    // Door node is fetched lazily from the host set by its own id.
                    m_doorNode = McImageService.GetCommonImage(m_doorNode_id);
                }

                return m_doorNode;
            }
        }

        /// <summary> Изображение "Узел Дверь" не активно</summary>
        public static ImageSource DoorNode_dis {
            get {
                if (m_doorNode_dis == null) {
                    m_doorNode_dis = McImageService.GetCommonGrayedOutImage(m_doorNode_id);
                }

                return m_doorNode_dis;
            }
        }

        /// <summary> Изображение "Узел Колонна" </summary>
        public static ImageSource ColumnNode {
            get {
                if (m_columnNode == null) {
                    // Column node is fetched lazily from the host set by its own id.
                    m_columnNode = McImageService.GetCommonImage(m_columnNode_id);
                }

                return m_columnNode;
            }
        }

        /// <summary> Изображение "Узел Колонна" не активно</summary>
        public static ImageSource ColumnNode_dis {
            get {
                if (m_columnNode_dis == null) {
                    m_columnNode_dis = McImageService.GetCommonGrayedOutImage(m_columnNode_id);
                }

                return m_columnNode_dis;
            }
        }

        /// <summary> Изображение "Узел Лестница" </summary>
        public static ImageSource StairNode {
            get {
                if (m_stairNode == null) {
                    // Stair node is fetched lazily from the host set by its own id.
                    m_stairNode = McImageService.GetCommonImage(m_stairNode_id);
                }

                return m_stairNode;
            }
        }

        /// <summary> Изображение "Узел Лестница" не активно</summary>
        public static ImageSource StairNode_dis {
            get {
                if (m_stairNode_dis == null) {
                    m_stairNode_dis = McImageService.GetCommonGrayedOutImage(m_stairNode_id);
                }

                return m_stairNode_dis;
            }
        }

        /// <summary> Изображение "Узел Помещение" </summary>
        public static ImageSource SpaceNode {
            get {
                if (m_spaceNode == null) {
                    // Space node uses id 366, outside the 644 to 650 run used by most other
                    // element nodes.
                    m_spaceNode = McImageService.GetCommonImage(m_spaceNode_id);
                }

                return m_spaceNode;
            }
        }

        /// <summary> Изображение "Узел Помещение" не активно</summary>
        public static ImageSource SpaceNode_dis {
            get {
                if (m_spaceNode_dis == null) {
                    m_spaceNode_dis = McImageService.GetCommonGrayedOutImage(m_spaceNode_id);
                }

                return m_spaceNode_dis;
            }
        }

        /// <summary> Изображение "Узел Плита" </summary>
        public static ImageSource SlabNode {
            get {
                if (m_slabNode == null) {
                    // Slab uses id 650 while 649 is not used by any field here, so the node ids
                    // are not a contiguous block.
                    m_slabNode = McImageService.GetCommonImage(m_slabNode_id);
                }

                return m_slabNode;
            }
        }

        /// <summary> Изображение "Узел Плита" не активно</summary>
        public static ImageSource SlabNode_dis {
            get {
                if (m_slabNode_dis == null) {
                    m_slabNode_dis = McImageService.GetCommonGrayedOutImage(m_slabNode_id);
                }

                return m_slabNode_dis;
            }
        }

        /// <summary> Изображение "Узел Кровля" </summary>
        public static ImageSource RoofNode {
            get {
                if (m_roofNode == null) {
                    // Roof node is fetched lazily from the host set by its own id.
                    m_roofNode = McImageService.GetCommonImage(m_roofNode_id);
                }

                return m_roofNode;
            }
        }

        /// <summary> Изображение "Узел Кровля" не активно</summary>
        public static ImageSource RoofNode_dis {
            get {
                if (m_roofNode_dis == null) {
                    m_roofNode_dis = McImageService.GetCommonGrayedOutImage(m_roofNode_id);
                }

                return m_roofNode_dis;
            }
        }

        /// <summary> Изображение "Узел Здание" </summary>
        public static ImageSource BuildingNode {
            get {
                if (m_buildingNode == null) {
                    // Building node is fetched lazily from the host set by its own id.
                    m_buildingNode = McImageService.GetCommonImage(m_buildingNode_id);
                }

                return m_buildingNode;
            }
        }

        /// <summary> Изображение "Узел Здание" не активно</summary>
        public static ImageSource BuildingNode_dis {
            get {
                if (m_buildingNode_dis == null) {
                    m_buildingNode_dis = McImageService.GetCommonGrayedOutImage(m_buildingNode_id);
                }

                return m_buildingNode_dis;
            }
        }

        /// <summary> Изображение "Узел Участок" </summary>
        public static ImageSource SiteNode {
            get {
                if (m_siteNode == null) {
                    // Site node is fetched lazily from the host set by its own id.
                    m_siteNode = McImageService.GetCommonImage(m_siteNode_id);
                }

                return m_siteNode;
            }
        }

        /// <summary> Изображение "Узел Участок" не активно</summary>
        public static ImageSource SiteNode_dis {
            get {
                if (m_siteNode_dis == null) {
                    m_siteNode_dis = McImageService.GetCommonGrayedOutImage(m_siteNode_id);
                }

                return m_siteNode_dis;
            }
        }

        /// <summary> Изображение "Узел Проект" </summary>
        public static ImageSource ProjectNode {
            get {
                if (m_projectNode == null) {
                    // Project node is fetched lazily from the host set by its own id.
                    m_projectNode = McImageService.GetCommonImage(m_projectNode_id);
                }

                return m_projectNode;
            }
        }

        /// <summary> Изображение "Узел Проект" не активно</summary>
        public static ImageSource ProjectNode_dis {
            get {
                if (m_projectNode_dis == null) {
                    m_projectNode_dis = McImageService.GetCommonGrayedOutImage(m_projectNode_id);
                }

                return m_projectNode_dis;
            }
        }

        /// <summary> Изображение "Копировать" </summary>
        public static ImageSource Copy {
            get {
                if (m_copy == null) {
                    // Copy is a host icon fetched by m_copy_id and cached in m_copy.
                    m_copy = McImageService.GetCommonImage(m_copy_id);
                }

                return m_copy;
            }
        }

        /// <summary> Изображение "Копировать" не активно</summary>
        public static ImageSource Copy_dis {
            get {
                if (m_copy_dis == null) {
                    m_copy_dis = McImageService.GetCommonGrayedOutImage(m_copy_id);
                }

                return m_copy_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Импорт списка параметров" </summary>
        public static ImageSource CheckIM_FolderAdd {
            get {
                if (m_checkIM_folderAdd == null) {
                    // Every CheckIM picture comes from the embedded resources, and each ready and
                    // greyed-out variant is its own bitmap, so no CheckIM picture depends on the
                    // host icon set.
                    m_checkIM_folderAdd = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_folder_add);
                }

                return m_checkIM_folderAdd;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Импорт списка параметров" не активно</summary>
        public static ImageSource CheckIM_FolderAdd_dis {
            get {
                if (m_checkIM_folderAdd_dis == null) {
                    m_checkIM_folderAdd_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_folder_add_dis);
                }

                return m_checkIM_folderAdd_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Добавить правило" </summary>
        public static ImageSource CheckIM_RuleAdd_dark {
            get {
                if (m_checkIM_ruleAdd_dark == null) {
                    // Rule add comes in dark and light variants; this class only supplies both,
                    // and the caller decides which one matches the current theme.
                    m_checkIM_ruleAdd_dark = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rule_add_dark);
                }

                return m_checkIM_ruleAdd_dark;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Добавить правило" не активно</summary>
        public static ImageSource CheckIM_RuleAdd_dark_dis {
            get {
                if (m_checkIM_ruleAdd_dark_dis == null) {
                    m_checkIM_ruleAdd_dark_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rule_add_dark_dis);
                }

                return m_checkIM_ruleAdd_dark_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Добавить правило" </summary>
        public static ImageSource CheckIM_RuleAdd_light {
            get {
                if (m_checkIM_ruleAdd_light == null) {
                    // The light variant is cached apart from the dark one, so switching theme
                    // loads the other variant once and keeps both afterwards.
                    m_checkIM_ruleAdd_light = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rule_add_light);
                }

                return m_checkIM_ruleAdd_light;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Добавить правило" не активно</summary>
        public static ImageSource CheckIM_RuleAdd_light_dis {
            get {
                if (m_checkIM_ruleAdd_light_dis == null) {
                    m_checkIM_ruleAdd_light_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rule_add_light_dis);
                }

                return m_checkIM_ruleAdd_light_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Удалить" </summary>
        public static ImageSource CheckIM_Delete {
            get {
                if (m_checkIM_delete == null) {
                    // This delete picture is separate from the host-based Delete property and from
                    // its cache field.
                    m_checkIM_delete = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_delete);
                }

                return m_checkIM_delete;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Удалить" не активно</summary>
        public static ImageSource CheckIM_Delete_dis {
            get {
                if (m_checkIM_delete_dis == null) {
                    m_checkIM_delete_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_delete_dis);
                }

                return m_checkIM_delete_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Симпорт работающих правил" </summary>
        public static ImageSource CheckIM_RulesImport_dark {
            get {
                if (m_checkIM_rulesImport_dark == null) {
                    // Rules import has dark and light variants, each with its own greyed-out
                    // bitmap, which gives four cached pictures for one action.
                    m_checkIM_rulesImport_dark = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_import_dark);
                }

                return m_checkIM_rulesImport_dark;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Симпорт работающих правил" не активно</summary>
        public static ImageSource CheckIM_RulesImport_dark_dis {
            get {
                if (m_checkIM_rulesImport_dark_dis == null) {
                    m_checkIM_rulesImport_dark_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_import_dark_dis);
                }

                return m_checkIM_rulesImport_dark_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Симпорт правил" </summary>
        public static ImageSource CheckIM_RulesImport_light {
            get {
                if (m_checkIM_rulesImport_light == null) {
                    m_checkIM_rulesImport_light = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_import_light);
                }

                return m_checkIM_rulesImport_light;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Симпорт правил" не активно</summary>
        public static ImageSource CheckIM_RulesImport_light_dis {
            get {
                if (m_checkIM_rulesImport_light_dis == null) {
                    m_checkIM_rulesImport_light_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_import_light_dis);
                }

                return m_checkIM_rulesImport_light_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт работающих правил" </summary>
        public static ImageSource CheckIM_RulesExport_dark {
            get {
                if (m_checkIM_rulesExport_dark == null) {
                    // Rules export follows the same four-picture pattern as rules import.
                    m_checkIM_rulesExport_dark = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_export_dark);
                }

                return m_checkIM_rulesExport_dark;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт работающих правил" не активно</summary>
        public static ImageSource CheckIM_RulesExport_dark_dis {
            get {
                if (m_checkIM_rulesExport_dark_dis == null) {
                    m_checkIM_rulesExport_dark_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_export_dark_dis);
                }

                return m_checkIM_rulesExport_dark_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт правил" </summary>
        public static ImageSource CheckIM_RulesExport_light {
            get {
                if (m_checkIM_rulesExport_light == null) {
                    m_checkIM_rulesExport_light = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_export_light);
                }

                return m_checkIM_rulesExport_light;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт правил" не активно</summary>
        public static ImageSource CheckIM_RulesExport_light_dis {
            get {
                if (m_checkIM_rulesExport_light_dis == null) {
                    m_checkIM_rulesExport_light_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_rules_export_light_dis);
                }

                return m_checkIM_rulesExport_light_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" </summary>
        public static ImageSource CheckIM_ReportsExport_dark {
            get {
                if (m_checkIM_reportsExport_dark == null) {
                    // Reports export follows the same dark, light and greyed-out pattern.
                    m_checkIM_reportsExport_dark = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_reports_export_dark);
                }

                return m_checkIM_reportsExport_dark;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" не активно</summary>
        public static ImageSource CheckIM_ReportsExport_dark_dis {
            get {
                if (m_checkIM_reportsExport_dark_dis == null) {
                    m_checkIM_reportsExport_dark_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_reports_export_dark_dis);
                }

                return m_checkIM_reportsExport_dark_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" </summary>
        public static ImageSource CheckIM_ReportsExport_light {
            get {
                if (m_checkIM_reportsExport_light == null) {
                    m_checkIM_reportsExport_light = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_reports_export_light);
                }

                return m_checkIM_reportsExport_light;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Экспорт отчетов" не активно</summary>
        public static ImageSource CheckIM_ReportsExport_light_dis {
            get {
                if (m_checkIM_reportsExport_light_dis == null) {
                    m_checkIM_reportsExport_light_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_reports_export_light_dis);
                }

                return m_checkIM_reportsExport_light_dis;
            }
        }
        
        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" </summary>
        public static ImageSource CheckIM_Start {
            get {
                if (m_checkIM_start == null) {
                    // Start and Stop are single-theme pictures with greyed-out pairs; they have no
                    // dark or light split.
                    m_checkIM_start = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_start);
                }

                return m_checkIM_start;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" не активно</summary>
        public static ImageSource CheckIM_Start_dis {
            get {
                if (m_checkIM_start_dis == null) {
                    m_checkIM_start_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_start_dis);
                }

                return m_checkIM_start_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Остановить проверку" </summary>
        public static ImageSource CheckIM_Stop {
            get {
                if (m_checkIM_stop == null) {
                    // The stop picture is cached in its own field, independent of the start
                    // picture.
                    m_checkIM_stop = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_stop);
                }

                return m_checkIM_stop;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Остановить проверку" не активно</summary>
        public static ImageSource CheckIM_Stop_dis {
            get {
                if (m_checkIM_stop_dis == null) {
                    m_checkIM_stop_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_stop_dis);
                }

                return m_checkIM_stop_dis;
            }
        }
        
        /// <summary> Изображение "Быстрый доступ. Выбор объектов" </summary>
        public static ImageSource CheckIM_AllowSelected {
            get {
                if (m_checkIM_allowSelected == null) {
                    // The allow-selected picture and its greyed-out form are two separate bundled
                    // bitmaps.
                    m_checkIM_allowSelected = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_allow_selected);
                }

                return m_checkIM_allowSelected;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Выбор объектов" не активно</summary>
        public static ImageSource CheckIM_AllowSelected_dis {
            get {
                if (m_checkIM_allowSelected_dis == null) {
                    m_checkIM_allowSelected_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_allow_selected_dis);
                }

                return m_checkIM_allowSelected_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" </summary>
        public static ImageSource CheckIM_SelectFromModel_dark {
            get {
                if (m_checkIM_selectFromModel_dark == null) {
                    // Select from model has dark and light variants, each with a greyed-out
                    // bitmap, all cached independently.
                    m_checkIM_selectFromModel_dark = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_select_from_model_dark);
                }

                return m_checkIM_selectFromModel_dark;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" не активно</summary>
        public static ImageSource CheckIM_SelectFromModel_dark_dis {
            get {
                if (m_checkIM_selectFromModel_dark_dis == null) {
                    m_checkIM_selectFromModel_dark_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_select_from_model_dark_dis);
                }

                return m_checkIM_selectFromModel_dark_dis;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Выбор объектов" </summary>
        public static ImageSource CheckIM_SelectFromModel_light {
            get {
                if (m_checkIM_selectFromModel_light == null) {
                    m_checkIM_selectFromModel_light = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_select_from_model_light);
                }

                return m_checkIM_selectFromModel_light;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Выполнить проверку" не активно</summary>
        public static ImageSource CheckIM_SelectFromModel_light_dis {
            get {
                if (m_checkIM_selectFromModel_light_dis == null) {
                    m_checkIM_selectFromModel_light_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_select_from_model_light_dis);
                }

                return m_checkIM_selectFromModel_light_dis;
            }
        }
        
        /// <summary> Изображение "Быстрый доступ. Заголовок IFC" </summary>
        public static ImageSource CheckIM_IFC {
            get {
                if (m_checkIM_ifc == null) {
                    // IFC, Flat and Other header pictures have no greyed-out variants, so a header
                    // shown as disabled keeps the ready picture.
                    m_checkIM_ifc = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_ifc);
                }

                return m_checkIM_ifc;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Заголовок FLAT" </summary>
        public static ImageSource CheckIM_Flat {
            get {
                if (m_checkIM_flat == null) {
                    m_checkIM_flat = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_flat);
                }

                return m_checkIM_flat;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Заголовок OTHER" </summary>
        public static ImageSource CheckIM_Other {
            get {
                if (m_checkIM_other == null) {
                    // The Other header picture is loaded on first read like the other headers.
                    m_checkIM_other = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_other);
                }

                return m_checkIM_other;
            }
        }
        
        /// <summary> Изображение "Быстрый доступ. Обмен" </summary>
        public static ImageSource CheckIM_Exchange {
            get {
                if (m_checkIM_exchange == null) {
                    // Exchange has a ready and a greyed-out bundled bitmap, each cached in its own
                    // field.
                    m_checkIM_exchange = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_exchange);
                }

                return m_checkIM_exchange;
            }
        }

        /// <summary> Изображение "Быстрый доступ. Обмен" не активно</summary>
        public static ImageSource CheckIM_Exchange_dis {
            get {
                if (m_checkIM_exchange_dis == null) {
                    m_checkIM_exchange_dis = ConvertBitmapToImageSource(DalmeDex.Properties.Resources.checkIM_exchange_dis);
                }

                return m_checkIM_exchange_dis;
            }
        }
        #endregion
        
        #endregion
        
    }

    #endregion

}
