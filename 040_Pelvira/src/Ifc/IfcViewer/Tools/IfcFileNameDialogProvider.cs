using System;
using System.Windows.Forms;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// This provider creates a file-selection OS dialog instance. The created dialog used to select an *IFC-file (one of the supported formats).
    /// </summary>
    public class IfcFileNameDialogProvider : IFilenameProvider, IDisposable
    {
        private readonly string _defaultFileName;
        private readonly string _dialogTitle;
        private readonly bool _isSaveDialog;

        private FileDialog _fileDialog;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="defaultFileName">The default name of the file being selected.</param>
        /// <param name="dialogTitle">Dialog's title.</param>
        /// <param name="isSaveDialog"><c>true</c> for file saving-dialog, <c>false</c> for file opening-dialog.</param>
        public IfcFileNameDialogProvider(string defaultFileName, string dialogTitle, bool isSaveDialog)
        {
            _defaultFileName = defaultFileName;
            _dialogTitle = dialogTitle;
            _isSaveDialog = isSaveDialog;
        }

        /// <summary>
        /// Shows the <see cref="FileDialog"/> (creating it on first use), waits until the user selects the file and returns its full name.
        /// </summary>
        /// <returns>Full name of the selected file, or <c>null</c> if the dialog was not confirmed.</returns>
        public string Provide()
        {
            // The dialog is created once and reused. Later calls therefore start from the
            // previously chosen file name until Dispose.
            if (_fileDialog == null)
            {
                _fileDialog = CreateDialog();
            }

            // Cancel, or any result other than OK, yields null.
            if (_fileDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return _fileDialog.FileName;
        }

        /// <summary>
        /// The field is reset to null, so a Provide call after Dispose builds a new dialog.
        /// </summary>
        public void Dispose()
        {
            if (_fileDialog != null)
            {
                _fileDialog.Dispose();
                _fileDialog = null;
            }
        }

        private FileDialog CreateDialog()
        {
            FileDialog dialog;
            if (_isSaveDialog)
            {
                dialog = new SaveFileDialog();
            }
            else
            {
                dialog = new OpenFileDialog();
            }

            dialog.Title = _dialogTitle;
            dialog.FileName = _defaultFileName;

            string selectedFilter;
            // The filter is made of "label|pattern" pairs, for example
            // "ifc|*.ifc|ifcXML|*.ifcXML|ifcZIP|*.ifcZIP".
            var filter = string.Format(@"ifc|{0}|ifcXML|{1}|ifcZIP|{2}",
                                       ConvertToFileFilter(IfcFormats.Ifc),
                                       ConvertToFileFilter(IfcFormats.IfcXml),
                                       ConvertToFileFilter(IfcFormats.IfcZip));

            // Save dialogs list only single-format entries. Open dialogs also append the combined
            // "all supported" entry as the last entry.
            if (_isSaveDialog)
            {
                selectedFilter = ConvertToFileFilter(IfcFormats.Ifc);
            }
            else
            {
                selectedFilter = ConvertToFileFilter(IfcFormats.All);
                filter += string.Format(@"|{0}|{1}", IfcViewerResources.FileDialog_SupportedFileFormats_FilterName, ConvertToFileFilter(IfcFormats.All));
            }

            dialog.DefaultExt = selectedFilter;
            // FilterIndex is left at its default, so the first entry ("ifc") is selected
            // initially.
            dialog.Filter = filter;
            
            return dialog;
        }

        internal static string ConvertToFileFilter(IfcFormats ifcFormat)
        {
            // None and any unlisted value give an empty pattern.
            switch (ifcFormat)
            {
                case IfcFormats.None:
                    return string.Empty;
                case IfcFormats.Ifc:
                    return @"*.ifc";
                case IfcFormats.IfcXml:
                    return @"*.ifcXML";
                case IfcFormats.IfcZip:
                    return @"*.ifcZIP";
                case IfcFormats.All:
                    return @"*.ifc;*.ifcXML;*.ifcZIP";
                default:
                    return string.Empty;
            }
        }
    }
}
