/*
 * Code-behind for the status window, tied to the document that was active when the window was
 * constructed. On load it restores the three filter flags from a per-user registry key and
 * subscribes to global change and document-deactivation events. On unload it saves the flags and
 * unsubscribes. Changed and erased object ids are forwarded to the view model, and the window
 * closes itself when its document is deactivated. A checked repair toggle button opens a context
 * menu with that record's repair commands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;
using Renlelia.Settings;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;

namespace Pelvira.Mc3D.GUI.StatusInfo
{
    /// <summary>
    /// Логика взаимодействия для StatusInfoWindow.xaml
    /// </summary>
    partial class StatusInfoWindow : McWindow
    {
        private McObjectId _documentId;

        public StatusInfoWindow()
        {
            InitializeComponent();
            this.RemoveMaxMinButtons();
            // Captures the id of the active document once. GlobalEvents_DeactivateDocument
            // compares against this value.
            _documentId = _documentId = DatabaseServices.McDocument.ActiveDocument.ID;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Built on each access from the system data path plus the class name.
        /// </summary>
        private static string RegPath => McContext.GetDataPath(McContext.DataPathType.System) + "\\" + typeof(StatusInfoWindow).Name;

        protected override WindowPersistedParameters PersistedParameters => WindowPersistedParameters.All;

        /// <summary>
        /// Applies only the keys that exist, so a first run keeps the view model's default of true.
        /// The flags are set through properties, so each change also refreshes the entries.
        /// DataContext must already be a StatusInfoViewModel here, otherwise nothing is applied.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RegStorage regStorage = new RegStorage(RegPath, Microsoft.Win32.RegistryHive.CurrentUser);
                if (DataContext is StatusInfoViewModel dataContext)
                {
                    if (regStorage.ContainsKey("DisplayErrors"))
                        dataContext.IsErrorsVisible = Convert.ToBoolean(regStorage["DisplayErrors"]);
                    if (regStorage.ContainsKey("DisplayWarnings"))
                        dataContext.IsWarningsVisible = Convert.ToBoolean(regStorage["DisplayWarnings"]);
                    if (regStorage.ContainsKey("DisplayInformation"))
                        dataContext.IsInformationVisible = Convert.ToBoolean(regStorage["DisplayInformation"]);
                }
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }

            // The subscriptions come after the try block, so they are made even when reading the
            // registry or converting a value throws.
            GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
            GlobalEvents.DeactivateDocument += GlobalEvents_DeactivateDocument;
        }

        /// <summary>
        /// Writes all three flags every time, then removes the handlers added in OnLoaded so they
        /// stop running once the window is unloaded.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RegStorage regStorage = new RegStorage(RegPath, Microsoft.Win32.RegistryHive.CurrentUser);
                if (DataContext is StatusInfoViewModel dataContext)
                {
                    regStorage["DisplayErrors"] = dataContext.IsErrorsVisible;
                    regStorage["DisplayWarnings"] = dataContext.IsWarningsVisible;
                    regStorage["DisplayInformation"] = dataContext.IsInformationVisible;
                }
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }

            GlobalEvents.ChangesCompleted -= GlobalEvents_ChangesCompleted;
            GlobalEvents.DeactivateDocument -= GlobalEvents_DeactivateDocument;
        }

        /// <summary>
        /// Builds a new context menu from the record's RepairMenu on each check and opens it below
        /// the button. The Closed handler is what clears the check again.
        /// </summary>
        private void RepairButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.Primitives.ToggleButton toggleButton))
                return;
            if (!(toggleButton.DataContext is StatusInfoRecordViewModel dataContext))
                return;

            var contextMenu = new Pelvira.Wpf.Controls.McContextMenu();
            contextMenu.ItemsSource = dataContext.RepairMenu;
            contextMenu.ItemContainerStyle = toggleButton.TryFindResource(Pelvira.Wpf.Menus.McMenuService.MenuItemBaseStyleKey) as Style;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.PlacementTarget = toggleButton;
            contextMenu.Closed += RepairMenu_Closed;
            contextMenu.IsOpen = true;

            //Создаем локальный контекст меню по этой кнопке и заполняем командами
        }

        private void RepairMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (!(sender is ContextMenu contextMenu))
                return;
            // Detaches the handler from the discarded menu and unchecks the button, so the next
            // click checks it again and reopens a menu.
            contextMenu.Closed -= RepairMenu_Closed;
            if ((contextMenu.PlacementTarget is System.Windows.Controls.Primitives.ToggleButton toggleButton))
                toggleButton.IsChecked = false;            
        }

        private void GlobalEvents_ChangesCompleted(object sender, ChangesEventsArgs e)
        {
            // Merges changed and erased ids into one set. Passing a HashSet lets UpdateObjects use
            // it directly without copying.
            HashSet<McObjectId> changedObjectIds = new HashSet<McObjectId>();

            foreach (var objectId in e.getChanged())
                changedObjectIds.Add(objectId);

            foreach (var objectId in e.getErased())
                changedObjectIds.Add(objectId);

            if (DataContext is StatusInfoViewModel viewModel)
                viewModel.UpdateObjects(changedObjectIds);
        }

        private void GlobalEvents_DeactivateDocument(object sender, DocumentEventArgs e)
        {
            var document = e.Document;
            // Ignores deactivation of other documents. The window closes only for the document it
            // was opened on.
            if (document != null && _documentId == document.ID)
                Close();
        }
    }
}
