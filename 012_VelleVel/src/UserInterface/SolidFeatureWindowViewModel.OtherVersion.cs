/*
 * Holds the state behind the feature window. It splits the feature's UI elements into binding
 * parameters and selectors, exposes them as observable collections, and can group the parameters
 * by Category. It also produces a single validation error text. That text is recomputed when
 * selectors are rebuilt and when the feature's OnBuilt event reports a changed build result;
 * unselected visible selectors are reported before any build failure. Expanded group names are
 * read from the current-user registry in the constructor and written back by RegSaveData, which
 * the window calls on closing. Dispose unhooks the OnBuilt handler.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using System.Linq.Expressions;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Symbols;
using Pelvira.Wpf.ViewModels;
using VelleVel.ConsoleInterface;
using System.Text;
using static Renlelia.Settings.RegStorage;
using Microsoft.Win32;

namespace VelleVel.UserInterface
{
    public class SolidFeatureWindowViewModel : ValidatingViewModel, IDisposable
    {
        protected bool m_bDisposed = false;
        IFeatureElements m_SheetSolid;
        bool m_bSheetSolidBuildSuccess = false;
        private bool m_GroupParameters = false;
        private List<BindingElement> m_Parameters;
        private List<SelectorElement> m_Selectors;
        private bool m_IsDialogClosing;
        private bool m_IsDialogClosedByOK;
        SelectorViewModel m_ActiveSelector;
        SelectorViewModel m_NewSelector;
        ObservableCollection<BindingElement> m_ParametersCollection = new ObservableCollection<BindingElement>();
        ICollectionView m_ParametersCollectionView;
        ObservableCollection<SelectorViewModel> m_SelectorsCollection = new ObservableCollection<SelectorViewModel>();
        ICLIMenu m_CommandLine = null;
        private string m_SolidFeatureError = string.Empty;
        #region Window Definition Interfaces
        private string m_WindowTitle = string.Empty;
        private double m_DefaultWindowWidth = 100;
        private double m_DefaultWindowHeight = 100;
        private string m_HelpID = string.Empty;
        private string m_OptionsID = string.Empty;
        #endregion
        #region Bottom Toolbar Commands
        protected List<ICommand> m_LeftBottomToolbar_Commands = new List<ICommand>();
        #endregion
        #region Constructors/Destructors
        public SolidFeatureWindowViewModel(IFeatureElements sheetSolid, double windowWidth, double windowHeight, string windowTitle, string regSubPath, string helpID, string optionsID = "",
            bool groupParameters = false)
        {
            // A feature in create mode starts with the build flag false.
            m_bSheetSolidBuildSuccess = !sheetSolid.SheetMetalFeature.CreateModeFeature;
            // Width and height keep their 100 default unless the argument passes Util.FGT against
            // 0.
            if (Util.FGT(windowWidth, 0))
            {
                m_DefaultWindowWidth = windowWidth;
            }
            if (Util.FGT(windowHeight, 0))
            {
                m_DefaultWindowHeight = windowHeight;
            }
            if (!string.IsNullOrEmpty(windowTitle))
            {
                m_WindowTitle = windowTitle;
            }
            if (!string.IsNullOrEmpty(helpID))
            {
                m_HelpID = helpID;
            }
            if (!string.IsNullOrEmpty(optionsID))
            {
                m_OptionsID = optionsID;
            }
            // Reading here loads the expanded names before any expander fires Loaded. An empty
            // regSubPath skips the read and makes RegSaveData do nothing.
            if (!string.IsNullOrEmpty(regSubPath))
            {
                m_RegSubPath = regSubPath;
                RegReadData();
            }
            #region Feature Initialization
            m_SheetSolid = sheetSolid;
            if (m_SheetSolid != null && m_SheetSolid.SheetMetalFeature != null)
            {
                m_SheetSolid.SheetMetalFeature.OnBuilt += SheetMetalFeature_OnBuilded;
            }
            // The Parameters setter fills ParametersCollection. The Selectors setter wraps each
            // selector and runs CheckErrors, which uses m_SheetSolid, so this must come after that
            // field is set.
            Parameters = m_SheetSolid.UiElementsInfo.OfType<BindingElement>().ToList();
            Selectors = m_SheetSolid.UiElementsInfo.OfType<SelectorElement>().ToList();
            #endregion
            #region Bottom Toolbar Commands Initialization
            m_LeftBottomToolbar_Commands.Add(new HelpCommand(HelpID));
            #endregion
            #region Validation
            // The rule returns SolidFeatureError as the message while it is non-empty, and null
            // (meaning valid) otherwise.
            AddPropertyValidationRule<string>(() => SolidFeatureError, () =>
            {
                if (!string.IsNullOrEmpty(SolidFeatureError))
                {
                    return SolidFeatureError;
                }
                return null;
            });
            #endregion
            #region Parameters Filtering
            m_GroupParameters = groupParameters;
            // This is the default view that WPF bindings to ParametersCollection use, so the
            // Category grouping added here appears in the window.
            m_ParametersCollectionView = CollectionViewSource.GetDefaultView(m_ParametersCollection);
            if (m_ParametersCollectionView != null && m_GroupParameters)
            {
                m_ParametersCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
            }
            #endregion
        }

        ~SolidFeatureWindowViewModel()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only an explicit Dispose unhooks OnBuilt; the finalizer path just marks the object
        /// disposed, and later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_bDisposed)
            {
                if (disposing)
                {
                    if (m_SheetSolid != null && m_SheetSolid.SheetMetalFeature != null)
                    {
                        m_SheetSolid.SheetMetalFeature.OnBuilt -= SheetMetalFeature_OnBuilded;
                    }
                }
                m_bDisposed = true;
            }
        }
        #endregion
        /// <summary>
        /// A changed value reruns CheckErrors; setting the same value has no effect.
        /// </summary>
        bool SheetSolidBuildSuccess
        {
            get { return m_bSheetSolidBuildSuccess; }
            set
            {
                if (value != m_bSheetSolidBuildSuccess)
                {
                    m_bSheetSolidBuildSuccess = value;
                    CheckErrors();
                }
            }
        }
        #region Window Definition Interfaces
        public string WindowTitle { get { return m_WindowTitle; } }
        public double DefaultWindowWidth { get { return m_DefaultWindowWidth; } }
        public double DefaultWindowHeight { get { return m_DefaultWindowHeight; } }
        public string HelpID { get { return m_HelpID; } }
        public string OptionsID { get { return m_OptionsID; } }
        #endregion
        #region Public Properties

        public bool GroupParameters { get { return m_GroupParameters; } }

        /// <summary>
        /// Every set notifies and rebuilds ParametersCollection, even when the same list is
        /// assigned again.
        /// </summary>
        internal List<BindingElement> Parameters { get => m_Parameters;
            set
            {
                m_Parameters = value;
                NotifyPropertyChanged(() => Parameters);
                UpdateParametersCollection();
            }
        }
        /// <summary>
        /// Only a different list reference rebuilds SelectorsCollection and rechecks errors.
        /// </summary>
        internal List<SelectorElement> Selectors
        {
            get => m_Selectors;
            set
            {
                if (value != m_Selectors)
                {
                    m_Selectors = value;
                    UpdateSelectorsCollection();
                    NotifyPropertyChanged(() => Selectors);
                }
            }
        }
        public string SolidFeatureError
        {
            get { return m_SolidFeatureError; }
            private set
            {
                if (value != m_SolidFeatureError)
                {
                    m_SolidFeatureError = value;
                    NotifyPropertyChanged(() => SolidFeatureError);
                }
            }
        }
        public bool IsDialogClosing
        {
            get => m_IsDialogClosing;
            set
            {
                if (value != m_IsDialogClosing)
                {
                    m_IsDialogClosing = value;
                    NotifyPropertyChanged(() => IsDialogClosing);
                }
            }
        }
        public bool IsDialogClosedByOK
        {
            get => m_IsDialogClosedByOK;
            // Set by the window's OK handler before it closes; raises no change notification.
            set { m_IsDialogClosedByOK = value; }
        }

        public ObservableCollection<BindingElement> ParametersCollection => m_ParametersCollection;
        public ICollectionView ParametersCollectionView => m_ParametersCollectionView;
        public ObservableCollection<SelectorViewModel> SelectorsCollection => m_SelectorsCollection;

        #endregion

        #region Commands definitions
        public IEnumerable<ICommand> LeftBottomToolbar_Commands { get { return m_LeftBottomToolbar_Commands; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Names of the parameter groups currently expanded; the window's expander handlers edit
        /// this set, and RegReadData and RegSaveData load and store it.
        /// </summary>
        public HashSet<string> m_ExpandedGroupNamesSet = new HashSet<string>();

        private const string REG_EXPANDED_GROUP_NAMES = "Expanded_Group_Names";
        /// <summary>
        /// Separator in the stored string; a set holding A and B is saved as A;B; in the set's
        /// enumeration order.
        /// </summary>
        private const char REG_EXPANDED_GROUP_NAMES_SPLITTER = ';';

        private string m_RegSubPath = string.Empty;
        public string RegSubPath
        {
            get { return m_RegSubPath; }
        }
        private void SheetMetalFeature_OnBuilded(object sender, bool bBuildResult)
        {
            SheetSolidBuildSuccess = bBuildResult;
        }
        internal void RunSelectionLoop(ICLIMenu commandLine)
        {
        }

        /// <summary>
        /// Records selectorVM as the next selector, then stops whatever is running. With an active
        /// selector, its running flag is cleared and its Selector terminated; otherwise the command
        /// line is terminated if one is set.
        /// </summary>
        public void RunSelector(SelectorViewModel selectorVM)
        {
            m_NewSelector = selectorVM;
            if (m_ActiveSelector != null)
            {
                m_ActiveSelector.Set_IsRunning(false, false);
                if (m_ActiveSelector.Selector != null)
                {
                    m_ActiveSelector.Selector.Terminate();
                }
            }
            else
            {
                if(m_CommandLine != null)
                {
                    m_CommandLine.Terminate();
                }
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Refills the existing collection rather than replacing it, so bindings and the grouped
        /// view keep working; null entries are skipped.
        /// </summary>
        private void UpdateParametersCollection()
        {
            m_ParametersCollection.Clear();
            if (m_Parameters == null)
            {
                return;
            }
            var tItems = m_Parameters;
            if (tItems == null)
            {
                return;
            }
            foreach (var item in tItems)
            {
                if (item == null)
                {
                    continue;
                }
                m_ParametersCollection.Add(item);
            }
        }
        /// <summary>
        /// Builds a new SelectorViewModel for each non-null selector, dropping the old wrappers,
        /// then rechecks errors because the selection state may differ.
        /// </summary>
        private void UpdateSelectorsCollection()
        {
            m_SelectorsCollection.Clear();
            if (m_Selectors == null)
            {
                return;
            }
            foreach (var item in m_Selectors)
            {
                if (item == null)
                {
                    continue;
                }
                m_SelectorsCollection.Add(new SelectorViewModel(this, item));
            }
            CheckErrors();
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Lists visible, unselected selectors by LocalName, separated by commas. Example: Edge
        /// (single) and Face (multiple args), both unselected, give "Edge, Face".
        /// </summary>
        public void CheckErrors()
        {
            string strIsNotSelected = string.Empty;
            if (m_Selectors != null)
            {
                int iSelectorNumber = 0;
                bool bPlural = false; // Plural or Singular
                foreach (SelectorElement selector in m_Selectors)
                {
                    if (selector != null && !selector.IsSelected &&
                        selector.IsVisible)
                    {
                        iSelectorNumber++;
                        // Plural wording is used when more than one selector is missing, or when
                        // any missing selector takes multiple arguments.
                        if (selector.MultipleArgs || iSelectorNumber > 1)
                        {
                            bPlural = true;
                        }
                        if (strIsNotSelected.Length > 0)
                        {
                            strIsNotSelected += ", ";
                        }
                        strIsNotSelected += selector.LocalName;
                    }
                }
                if (strIsNotSelected.Length > 0)
                {
                    // In Russian the is_not_selected text goes in front of the list; in other
                    // languages the singular or plural text follows it after a space.
                    if (McContext.GetCulture().ThreeLetterISOLanguageName == "rus")
                    {
                        strIsNotSelected = Resources.Strings.is_not_selected + strIsNotSelected;
                    }
                    else
                    {
                        strIsNotSelected += " ";
                        if (bPlural)
                        {
                            strIsNotSelected += Resources.Strings.are_not_selected;
                        }
                        else
                        {
                            strIsNotSelected += Resources.Strings.is_not_selected;
                        }
                    }
                }
            }
            // The build result is checked only once all selectors are satisfied; a failed build
            // gives Error_CantBuildFeature.
            if (string.IsNullOrEmpty(strIsNotSelected))
            {
                if (!SheetSolidBuildSuccess)
                {
                    // For this one feature class, a first profile with more than one contour gives
                    // Error_SelectOneContour instead, and the method returns early.
                    if (m_SheetSolid.SheetMetalFeature.ClassID == new Guid("{b83c9fc5-a446-40a6-996b-526b145eea36}"))
                    {
                        var idsProfiles = m_SheetSolid.SheetMetalFeature.GetProfiles();
                        if (idsProfiles.Count > 0)
                        {
                            var selectionInfo = new ProfileContainer();
                            selectionInfo.SetProfileID(idsProfiles.First(), m_SheetSolid.SheetMetalFeature);
                            if (selectionInfo.GetProfile()?.GetContours(false) is List<LocationLoops> llContours && llContours.Count > 1)
                            {
                                SolidFeatureError = Resources.Strings.Error_SelectOneContour;
                                return;
                            }
                        }
                    }
                    strIsNotSelected = Resources.Strings.Error_CantBuildFeature;
                }
            }
            // An empty string clears the error, which makes the validation rule report the form as
            // valid.
            SolidFeatureError = strIsNotSelected;
        }
        /// <summary>
        /// Reads the separator-joined names under the current-user hive and adds each non-empty one
        /// to the set. Example: "A;B;" splits into A, B and an empty tail, which is skipped.
        /// </summary>
        public void RegReadData()
        {
            if (string.IsNullOrEmpty(m_RegSubPath)) { return; }
            // read registry values to m_ExpandedGroupNamesSet
            Renlelia.Settings.RegStorage regStorage = new Renlelia.Settings.RegStorage(SmUtils.RegGetModulePath() + "\\" + m_RegSubPath, Microsoft.Win32.RegistryHive.CurrentUser);
            if (regStorage == null) { return; }
            string strExpandedGroupNames = string.Empty;
            if (regStorage.ContainsKey(REG_EXPANDED_GROUP_NAMES))
            { strExpandedGroupNames = regStorage[REG_EXPANDED_GROUP_NAMES] as string; }
            if (string.IsNullOrEmpty(strExpandedGroupNames)) { return; }
            var arrExpandedGroupNames = strExpandedGroupNames.Split(REG_EXPANDED_GROUP_NAMES_SPLITTER);
            if (arrExpandedGroupNames == null) { return; }
            foreach (var strExpandedGroupName in arrExpandedGroupNames)
            {
                if (string.IsNullOrEmpty(strExpandedGroupName)) { continue; }
                m_ExpandedGroupNamesSet.Add(strExpandedGroupName);
            }
        }
        /// <summary>
        /// Writes each non-empty name followed by the separator. An empty set stores an empty
        /// string, overwriting any earlier list.
        /// </summary>
        public void RegSaveData()
        {
            if (string.IsNullOrEmpty(m_RegSubPath)) { return; }
            // save m_ExpandedGroupNamesSet to registry
            Renlelia.Settings.RegStorage regStorage = new Renlelia.Settings.RegStorage(SmUtils.RegGetModulePath() + "\\" + m_RegSubPath, Microsoft.Win32.RegistryHive.CurrentUser);
            if (regStorage == null) { return; }
            StringBuilder sb = new StringBuilder();
            foreach (var strExpandedGroupName in m_ExpandedGroupNamesSet)
            {
                if (string.IsNullOrEmpty(strExpandedGroupName)) { continue; }
                sb.Append(strExpandedGroupName);
                sb.Append(REG_EXPANDED_GROUP_NAMES_SPLITTER);
            }
            var strExpandedGroupNames = sb?.ToString();
            if (strExpandedGroupNames is null) { strExpandedGroupNames = string.Empty; }
            regStorage[REG_EXPANDED_GROUP_NAMES] = strExpandedGroupNames;
        }
        #endregion
    }
}
