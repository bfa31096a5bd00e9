/*
 * Backs the IFC import settings dialog with a view model. The settings XML is merged over the
 * default settings and handed to an XmlDataProvider for the UI to bind to, and a sorted list of
 * layer names is rebuilt from the same merged document. Three commands act on it: apply saves the
 * current document to the IFC import settings data path and closes the window, import loads an XML
 * file through the same merge, and export writes the current document to a chosen file. Failures
 * in all three are only passed to McContext.DebugOutputMessage.
 */
#region
using Pelvira.AplicationServices;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Xml;

using Microsoft.Win32;

using Pelvira;

using Mc = Pelvira.Constants;
using Mcd = Pelvira.DatabaseServices;
#endregion

namespace DalmeDex.IFC.ISD
{
    /// <summary>
    /// <see cref="ImportSettingsViewModel"/> is the class for creating a ViewModel.
    /// The ViewModel contains (and makes more accessible) the data in the underlying collection
    /// and decides the functionality that is exposed to the UI through (DelegateCommands).
    /// The ViewModel also provides implementations to react
    /// on changes that are made to items in the underlying collection.
    /// </summary>
    internal class ImportSettingsViewModel : ViewModelBase
    {
        public const string HELP_ID = "IDH_IFCIMPORTSETTINGS"; // NOTRANS

        #region Поля
        private DelegateCommand _applySettingsCommand;
        private UICommand _importSettingsCommand;
        private UICommand _exportSettingsCommand;
        /// <summary>
        /// Holds the XML document the dialog edits; SetSettings replaces its Document, while the
        /// apply and export commands read it.
        /// </summary>
        private readonly XmlDataProvider _settingsCollectionProvider = new XmlDataProvider();
        /// <summary>
        /// Kept sorted case-insensitively and without case-insensitive duplicates, because only
        /// AddLayerName inserts into it after UpdateLayerList clears it.
        /// </summary>
        private readonly ObservableCollection<string> _layerNames = new ObservableCollection<string>();
        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор - создает экземпляр <see cref="ImportSettingsViewModel"/>.
        /// </summary>
        public ImportSettingsViewModel()
        {
            // Bound items are the IfcClass elements under root, the same path UpdateLayerList
            // reads layer attributes from.
            _settingsCollectionProvider.XPath = "root/IfcClass";
            // Starts from the current settings, merged with the defaults by SetSettings, so both
            // the grid and the layer list are filled before the dialog shows.
            SetSettings(ImportSettings.GetCurrentXmlSettings());
        }
        #endregion

        #region Свойства
        public XmlDataProvider SettingsCollectionProvider
        {
            get { return _settingsCollectionProvider; }
        }
        public ObservableCollection<string> LayerNames
        {
            get { return _layerNames; }
        }
        public DelegateCommand ApplySettingsCommand
        {
            get
            {
                if (_applySettingsCommand == null)
                {
                    // Created once, on first access, and reused afterwards.
                    _applySettingsCommand = new DelegateCommand(ApplySettingsExecuted, CanExecuteApplySettings);
                }
                return _applySettingsCommand;
            }
        }
        private bool CanExecuteApplySettings(DelegateCommand sender, object parameter)
        {
            return true;
        }
        private void ApplySettingsExecuted(DelegateCommand sender, object parameter)
        {
            try
            {
                // The file is written to the IFC import settings data path, so whatever was edited
                // becomes the saved current settings.
                string filename = McContext.GetDataPath(McContext.DataPathType.IfcImportSettingsFile);
                SettingsCollectionProvider.Document.Save(filename);
            }
            catch (Exception ex)
            {
                // A failed save is only logged; the window below still closes.
                McContext.DebugOutputMessage(ex);
            }

            // The command parameter is expected to be the dialog window; any other value only
            // skips closing.
            var window = parameter as Window;
            if (window != null)
            {
                window.Close();
            }
        }
        public UICommand ImportSettingsCommand
        {
            get
            {
                if (_importSettingsCommand == null)
                {
                    _importSettingsCommand = new UICommand(ImportSettingsExecuted, CanExecuteImportSettings)
                    {
                        CommonImageIdentifier = 103,
                        Description =  ImportSettingsResources.CmdName_ImportSettings
                    };
                }
                return _importSettingsCommand;
            }
        }
        private bool CanExecuteImportSettings(DelegateCommand sender, object parameter)
        {
            return true;
        }
        private void ImportSettingsExecuted(DelegateCommand sender, object parameter)
        {
            // The user must pick an existing .xml file; cancelling leaves the settings unchanged.
            var dialog = new OpenFileDialog();
            dialog.AddExtension = true;
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;
            dialog.DefaultExt = "*.xml";                            // NOTRANS
            dialog.Filter = "XML|*.xml";                            // NOTRANS
            dialog.Title = ImportSettingsResources.LoadSettingsFrom;

            // ShowDialog returns a nullable bool, so only an explicit true goes on to load the
            // file.
            bool? result = dialog.ShowDialog(parameter as Window);
            if (result.HasValue && result.Value)
            {
                try
                {
                    XmlDocument newSettingsDoc = new XmlDocument();
                    // If the file cannot be read or parsed, Load throws before SetSettings, so the
                    // current document and layer list stay as they were.
                    newSettingsDoc.Load(dialog.FileName);
                    // The loaded file goes through the same merge as the constructor's settings
                    // rather than replacing the document directly.
                    SetSettings(newSettingsDoc);
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }
            }
        }
        public UICommand ExportSettingsCommand
        {
            get
            {
                if (_exportSettingsCommand == null)
                {
                    _exportSettingsCommand = new UICommand(ExportSettingsExecuted, CanExecuteExportSettings)
                    {
                        CommonImageIdentifier = 104,
                        Description = ImportSettingsResources.CmdName_ExportSettings
                    };
                }
                return _exportSettingsCommand;
            }
        }
        private bool CanExecuteExportSettings(DelegateCommand sender, object parameter)
        {
            return true;
        }
        private void ExportSettingsExecuted(DelegateCommand sender, object parameter)
        {
            var dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "*.xml";                          // NOTRANS
            dialog.Filter = "XML|*.xml";                          // NOTRANS
            // The user is asked before an existing file is overwritten.
            dialog.OverwritePrompt = true;
            dialog.Title = ImportSettingsResources.SaveSettingsAs;

            bool? result = dialog.ShowDialog(parameter as Window);
            if (result.HasValue && result.Value)
            {
                try
                {
                    // Exports the document currently bound to the dialog, including unapplied
                    // edits.
                    var settings = GetSettingsAsXml();
                    settings.Save(dialog.FileName);
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }
            }
        }
        #endregion

        #region Методы
        public void AddLayerName(string layerName)
        {
            var layers = LayerNames;
            // В интересах простоты используется заурядный метод двоичного поиска
            // с помощью String.Compare(string, string, bool)
            // и значения 0 по умолчанию для параметра compareOption.
            int insertIndex = -1;
            // Inserts layerName at its case-insensitive sorted position, using String.Compare with
            // ignoreCase true. An empty list takes index 0. A single-item list takes 0 or 1, or
            // keeps insertIndex at -1 on an equal name, so nothing is added.
            int layerCount = layers.Count;
            if (layerCount == 0)
            {
                insertIndex = 0;
            }
            else
            {
                if (layerCount == 1)
                {
                    int cmp = String.Compare(layerName, layers[0], true);
                    if (cmp < 0)
                    {
                        insertIndex = 0;
                    }
                    else if (cmp > 0)
                    {
                        insertIndex = 1;
                    }
                }
                else
                {
                    // Binary search over the inclusive range start..end, beginning at the middle
                    // index count/2. For example, inserting "b" into [a, c]: index 1 gives "c" and
                    // cmp < 0, so end becomes 0 and index becomes 0; "a" then gives cmp > 0 with
                    // start == end, so insertIndex becomes 1.
                    int searchRangeStart = 0;
                    int searchRangeEnd = layerCount - 1;
                    int checkedValueIndex = layerCount / 2;
                    while (true)
                    {
                        int cmp = String.Compare(layerName, layers[checkedValueIndex], true);
                        if (cmp < 0)
                        {
                            if (searchRangeStart == searchRangeEnd)
                            {
                                insertIndex = checkedValueIndex;
                                break;
                            }
                            // The checked item is greater than the new name, so the range moves
                            // below it and index goes to the middle of the new range.
                            searchRangeEnd = checkedValueIndex - 1;
                            checkedValueIndex = searchRangeStart
                                              + (searchRangeEnd - searchRangeStart + 1) / 2;
                        }
                        else if (cmp > 0)
                        {
                            if (searchRangeStart == searchRangeEnd)
                            {
                                insertIndex = checkedValueIndex + 1;
                                break;
                            }
                            // Start moves onto the checked index rather than past it, and the new
                            // index rounds up, so it still moves forward whenever start and end
                            // differ.
                            searchRangeStart = checkedValueIndex;
                            checkedValueIndex = searchRangeStart
                                              + (searchRangeEnd - searchRangeStart + 1) / 2;
                        }
                        else
                        {
                            // Имя слоя уже добавлено.
                            return;
                        }
                    }

                }
            }

            // Stays -1 only when an equal name was found, so duplicates are never inserted.
            if (insertIndex >= 0)
            {
                layers.Insert(insertIndex, layerName);
            }
        }
        public XmlDocument GetSettingsAsXml()
        {
            // Returns the provider's document as is, so export saves exactly what the dialog is
            // bound to.
            return SettingsCollectionProvider.Document;
        }
        public void SetSettings(XmlDocument xml)
        {
            // При объединении файлов настроек с главным, указанном первым параметром,
            // элементы, отсутствующие в главном файле, будут проигнорированы
            // (в файлах настроек, используемых при импорте файлов IFC, такие элементы хранятся
            // для обратной совместимости со старыми версиями продукта).
            // Обратите внимание, что попытка загрузки отсутствующих в файле настроек элементов
            // вызывает исключения.
            var mergedSettings = ImportSettings.MergeXmlSettings(
                ImportSettings.GetDefaultXmlSettings(), xml);

            // The layer list is rebuilt from the merged document before the provider is given it.
            UpdateLayerList(mergedSettings);

            SettingsCollectionProvider.Document = mergedSettings;
        }
        private void UpdateLayerList(XmlDocument settings)
        {
            // Clearing first keeps the list in the sorted, duplicate-free state AddLayerName
            // relies on.
            LayerNames.Clear();

            foreach (XmlElement ifcSetting in settings.SelectNodes("root/IfcClass"))
            {
                string layerName = ifcSetting.GetAttribute("layer");
                // IfcClass elements with no layer attribute, or an empty one, add no name.
                if (!String.IsNullOrEmpty(layerName))
                {
                    AddLayerName(layerName);
                }
            }
        }
        #endregion
    }
}
