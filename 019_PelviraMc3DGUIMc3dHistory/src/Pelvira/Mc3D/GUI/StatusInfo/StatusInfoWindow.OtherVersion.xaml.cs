/*
 * Hosts the status info view model for the document that was active when the window was created
 * and keeps it in step with that document. On Loaded it restores the three display filters from
 * per-user settings and subscribes to the global change and document-deactivation events. On
 * Unloaded it writes the filters back and unsubscribes, so the handlers stay attached only while
 * the window is loaded. Each batch of changed or erased ids is passed to the view model, and the
 * window closes itself when its own document is deactivated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Wpf;
using Pelvira.Wpf.Controls;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.Menus;

namespace Pelvira.Mc3D.GUI.StatusInfo
{
    /// <summary>
    /// Логика взаимодействия для окна Status Info.
    /// </summary>
    internal partial class StatusInfoWindow : McWindow
    {
        public StatusInfoWindow()
        {
            InitializeComponent();
            this.RemoveMaxMinButtons();

            // The active document's id is captured once here; later deactivation events are
            // matched against it.
            _documentId = _documentId = McDocument.ActiveDocument.ID;
            // Subscribing to the global events is deferred to Loaded and undone in Unloaded, which
            // keeps the two paired with the window's lifetime.
            this.Loaded += new System.Windows.RoutedEventHandler(OnLoaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(OnUnloaded);
        }

        #region Реализация окна

        /// <summary>
        /// Путь доступа в реестре к настройкам окна
        /// </summary>
        static private string RegPath
        {
            // The key is the user settings data path followed by the window's class name, so every
            // instance of this window reads and writes one shared set of filters.
            get { return McContext.GetDataPath(McContext.DataPathType.USER_SETTINGS_DIR) + @"\" + typeof(StatusInfoWindow).Name; }
        }
        /// <summary>
        /// Получение параметров, которые следует сохранить
        /// </summary>
        protected override WindowPersistedParameters PersistedParameters
        {
            get
            {
                // Size, position, window state and modality are persisted through the base window;
                // the filter flags are stored separately in OnLoaded and OnUnloaded.
                return WindowPersistedParameters.Size | WindowPersistedParameters.PositionXY | WindowPersistedParameters.WindowState |
                    WindowPersistedParameters.IsModal;
            }
        }

        /// <summary>
        /// Обработчик события Loaded
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Failures while reading settings are only logged, and the default filters stay in
                // place. The Pelvira events are subscribed even when reading fails.
                var settings = new Renlelia.Settings.RegStorage(RegPath, Microsoft.Win32.RegistryHive.CurrentUser);
                var viewModel = this.DataContext as StatusInfoViewModel;
                if (viewModel != null)
                {
                    // Each key is applied only if present, so a missing key keeps the default of
                    // true; each assignment also triggers the view model's presentation update.
                    if (settings.ContainsKey("DisplayErrors"))
                        viewModel.IsErrorsVisible = Convert.ToBoolean(settings["DisplayErrors"]);
                    if (settings.ContainsKey("DisplayWarnings"))
                        viewModel.IsWarningsVisible = Convert.ToBoolean(settings["DisplayWarnings"]);
                    if (settings.ContainsKey("DisplayInformation"))
                        viewModel.IsInformationVisible = Convert.ToBoolean(settings["DisplayInformation"]);
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
            GlobalEvents.DeactivateDocument += GlobalEvents_DeactivateDocument;
        }

        /// <summary>
        /// Обработчик события Unloaded
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var settings = new Renlelia.Settings.RegStorage(RegPath, Microsoft.Win32.RegistryHive.CurrentUser);
                var viewModel = this.DataContext as StatusInfoViewModel;
                if (viewModel != null)
                {
                    // Written on every unload, so the filter state last chosen is what the next
                    // window opens with. If the DataContext is not the expected view model nothing
                    // is written, but the events below are still removed.
                    settings["DisplayErrors"] = viewModel.IsErrorsVisible;
                    settings["DisplayWarnings"] = viewModel.IsWarningsVisible;
                    settings["DisplayInformation"] = viewModel.IsInformationVisible;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            GlobalEvents.ChangesCompleted -= GlobalEvents_ChangesCompleted;
            GlobalEvents.DeactivateDocument -= GlobalEvents_DeactivateDocument;
        }

        #endregion // Реализация окна

        #region Обработчики событий команд

        private void RepairButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            var button = sender as ToggleButton;
            if (button == null)
                return;
            // The button sits in a record's template, so its DataContext is the record whose
            // RepairMenu supplies the menu items.
            var item = button.DataContext as StatusInfoRecordViewModel;
            if (item == null)
                return;

            var repairMenu = new McContextMenu();
            repairMenu.ItemsSource = item.RepairMenu;
            // The base menu item style is looked up from the button's resources; if the key is not
            // found, the as-cast leaves the style null.
            repairMenu.ItemContainerStyle = button.TryFindResource(McMenuService.MenuItemBaseStyleKey) as System.Windows.Style;
            repairMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            repairMenu.PlacementTarget = button;
            // The Closed handler is attached to this one menu instance and removes itself there,
            // so each opened menu is released when it closes.
            repairMenu.Closed += RepairMenu_Closed;
            repairMenu.IsOpen = true;
        }

        private void RepairMenu_Closed(object sender, System.Windows.RoutedEventArgs e)
        {
            var menu = sender as ContextMenu;
            if (menu == null)
                return;
            menu.Closed -= RepairMenu_Closed;
            // PlacementTarget was set to the button on opening, which is how this handler finds
            // the button; unchecking it lets the next click raise Checked again.
            var button = menu.PlacementTarget as ToggleButton;
            if (button == null)
                return;
            //отжатие кнопки
            button.IsChecked = false;
        }
        #endregion // Обработчики событий команд

        #region Обработчики событий Pelvira

        /// <summary>
        /// Событие, которое генерится при каждом изменении
        /// </summary>
        private void GlobalEvents_ChangesCompleted(object sender, ChangesEventsArgs e)
        {
            // Changed and erased ids go into one set, so an object in both lists is updated once;
            // passing a HashSet lets UpdateObjects use it without copying.
            HashSet<McObjectId> ids = new HashSet<McObjectId>();
            foreach (var id in e.getChanged())
                ids.Add(id);
            foreach (var id in e.getErased())
                ids.Add(id);

            var viewModel = this.DataContext as StatusInfoViewModel;
            if (viewModel == null)
                return;
            viewModel.UpdateObjects(ids);
        }

        void GlobalEvents_DeactivateDocument(object sender, DocumentEventArgs e)
        {
            var document = e.Document;
            // Only deactivation of the document the window was created for closes it; events for
            // other documents are ignored.
            if (document != null && _documentId == document.ID)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Идентификатор документа, от которого запущена команда
        /// </summary>
        private McObjectId _documentId;

        #endregion // Обработчики событий Pelvira
    }
}
