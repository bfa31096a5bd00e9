using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.Windows.Media;
using BcfElementClasses;

namespace LorraLix.BcfWpf.BcfInterfaces
{
    /// <summary>
    /// Contract the host application implements so the panel can reach documents, cameras and
    /// storage. Document identifiers are typed object so each host can pass its own document
    /// handle.
    /// </summary>
    public interface IBcfPanelApi
    {
        #region Command Management

        void BcfPanApi_ActivatePanel();

        /// <summary>
        /// Ties the given panel instance to the document identified by the host's own handle.
        /// </summary>
        void BcfPanApi_ActivateDocument(BcfWpfWindow bcfPanelInstance, object documentIdentifier);

        void BcfPanApi_DeactivateDocument(BcfWpfWindow bcfPanelInstance);

        void BcfPanApi_CloseDocument(BcfWpfWindow bcfPanelInstance, object documentIdentifier);

        /// <summary>
        /// isAutosave lets the implementation handle automatic saves differently from saves the
        /// user started.
        /// </summary>
        void BcfPanApi_SaveDocument(BcfWpfWindow bcfPanelInstance, object documentIdentifier, bool isAutosave);

        /// <summary>
        /// commandName is the name of the host command that has just finished.
        /// </summary>
        void BcfPanApi_CommandEnded(BcfWpfWindow bcfPanelInstance, string commandName);

        #endregion Command Management

        #region Document Data

        /// <summary>
        /// Performs needed actions. In particular, the perspective camera angle is set so that the perspective is as
        /// close as possible to the axonometry view used.
        /// </summary>
        void BcfPanApi_SetOptimalAnglePerspectiveCameraByBcfPanelAppearing(BcfWpfWindow bcfWpfWindowPanelInstance);

        /// <summary>
        /// Applies a given viewpoint to the plattform
        /// </summary>
        void BcfPanApi_ApplyViewpoint(CustomViewpoint viewpoint);

        /// <summary>
        /// Both collections are passed by ref, so the implementation may fill them or replace them
        /// with new instances. Callers should read them only after the call returns.
        /// </summary>
        void BcfPanApi_CreateViewpoint(ref Dictionary<string, Dictionary<byte, HashSet<string>>> visibleComponents, ref HashSet<string> notVisibleComponents);

        /// <summary>
        /// Shows a notification to the user
        /// </summary>
        public void BcfPanApi_ShowNotification(string text);

        /// <summary>
        /// Returns the file paths of the IFC models imported into the host.
        /// </summary>
        List<string> BcfPanApi_GetImportedIfcPaths();

        /// <summary>
        /// Stores the given data in a custom data storage of the document whose identifier is provided.
        /// </summary>
        bool BcfPanApi_WriteDataToDocument(object documentIdentifier, object dataIdentifier, object data);

        /// <summary>
        /// Save the data of an external file in a custom data storage of the document whose identifier is provided.
        /// </summary>
        bool BcfPanApi_WriteDataFromExternalFileToDocument(string externalFileName, object documentIdentifier, object dataIdentifier);

        /// <summary>
        /// Read the data from a custom data storage of the document whose identifier is provided.
        /// </summary>
        public bool BcfPanApi_ReadDataFromDocumentToExternalFile(object documentIdentifier, object dataIdentifier, string externalFileName);

        /// <summary>
        /// Stores the given BCF file names in a custom data storage of the document whose identifier is provided.
        /// </summary>
        bool BcfPanApi_WriteBcfFileIdentifiersToDocument(object documentIdentifier,
            object dataIdentifier, List<string> bcfFileNames);

        /// <summary>
        /// Read the data from a custom data storage of the document whose identifier is provided.
        /// </summary>
        bool BcfPanApi_ReadBcfFileIdentifiersFromDocument(object documentIdentifier,
            object dataIdentifier, out List<string> bcfFileNames);

        #endregion Document Data

        #region Active Document Data

        /// <summary>
        /// Returns a byte array of the current visilble document screen as a png
        /// </summary>
        public byte[] BcfPanApi_GetByteRepresentedScreenshot();

        /// <summary>
        /// Returns the panel camera as a list of boolean and positions
        /// </summary>
        public bool BcfPanApi_GetCamera(out Point3D eye, out Point3D target, out Vector3D up, out bool isPerspective,
            out double scaleOrAngle);

        /// <summary>
        /// Returns the active viewType name
        /// </summary>
        public string BcfPanApi_GetActiveSheetName();

        /// <summary>
        /// Changes
        /// </summary>
        public void BcfPanApi_Changed();

        /// <summary>
        /// Saves the current document
        /// </summary>
        public void BcfPanApi_InitSaveDocument();

        /// <summary>
        /// Called when the host theme changes. The brushes supply the panel's background, text and
        /// inactive-text colours.
        /// </summary>
        void BcfPanApi_RunThemeChangedActions(BcfWpfWindow bcfPanelInstance, bool isDark, SolidColorBrush backgroundBrush,
            SolidColorBrush textBrush, SolidColorBrush inactiveTextBrush);

        void BcfPanApi_Help();

        #endregion Active Document Data
    }
}
