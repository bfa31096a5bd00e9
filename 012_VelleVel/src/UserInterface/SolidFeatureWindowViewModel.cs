/*
 * Holds the state behind the solid-feature dialog: window size, title, help and options
 * identifiers, the feature's parameter and selector elements, and an error message exposed as a
 * validation rule. The constructor reads expanded group names from the registry, subscribes to the
 * feature's build event, and splits the feature's UI elements into parameters and selectors, each
 * mirrored into an observable collection for binding. CheckErrors rebuilds the error text whenever
 * the selectors are replaced or the build result changes. Choosing a face in a bend-faces
 * parameter highlights its two faces with transient graphics, which Dispose hides while also
 * dropping event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media.Media3D;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Wpf.ViewModels;
using Pelvira.Mc3D;
using Pelvira.ApplicationServices;
using VelleVel.ConsoleInterface;

namespace VelleVel.UserInterface
{
	/// <summary>
	/// ViewModel for SolidFeatureWindow
	/// </summary>
	public class SolidFeatureWindowViewModel : ValidatingViewModel, IDisposable
	{
		/// <summary>
		/// Flags read by the window in OnInitialized. eUseDefWidth and UseDefHeight make the
		/// default size the minimum size, and UseDefWidthHeight is both of them (1 | 2 = 3).
		/// </summary>
		[Flags]
		public enum eWindowMinSize : int
		{
			eDefValueOrXAML = 0,
			eUseDefWidth = 1,
			UseDefHeight = 2,
			UseDefWidthHeight = 3,
		}

		#region Private members
		private bool m_bDisposed = false;

		/// <summary>
		/// Feature whose UI elements and build events drive this view model; the constructor reads
		/// its SheetMetalFeature and UiElementsInfo, so it must not be null.
		/// </summary>
		private IFeatureElements m_SheetSolid = null;
		/// <summary>
		/// Last known build result. It starts true unless the feature is in create mode, and the
		/// OnBuilt event updates it.
		/// </summary>
		private bool m_bSheetSolidBuildSuccess = false;

		private string m_WindowTitle = String.Empty;
		/// <summary>
		/// Fallback size, kept when the constructor's size argument fails the Util.FGT check
		/// against 0.0.
		/// </summary>
		private double m_DefaultWindowWidth = 100;
		private double m_DefaultWindowHeight = 100;
		private eWindowMinSize m_WindowMinSize = eWindowMinSize.eDefValueOrXAML;

		private bool m_GroupParameters = false;

		private string m_HelpID = String.Empty;
		private string m_OptionsID = String.Empty;

		private List<BindingElement> m_Parameters = null;
		private List<SelectorElement> m_Selectors = null;

		private string m_SolidFeatureError = String.Empty;

		private bool m_IsDialogClosing = false;
		private bool m_IsDialogClosedByOK = false;

		private ObservableCollection<BindingElement> m_ParametersCollection = new ObservableCollection<BindingElement>();
		private ObservableCollection<SelectorViewModel> m_SelectorsCollection = new ObservableCollection<SelectorViewModel>();

		/// <summary>
		/// The selector currently running, and the one most recently requested through RunSelector.
		/// </summary>
		private SelectorViewModel m_ActiveSelector = null;
		private SelectorViewModel m_NewSelector = null;

		/// <summary>
		/// Default view over m_ParametersCollection, grouped by Category when groupParameters is
		/// set.
		/// </summary>
		private ICollectionView m_ParametersCollectionView  = null;
		private ICLIMenu m_CommandLine = null;

		private string m_RegSubPath = String.Empty;
		/// <summary>
		/// Registry value name and separator for the expanded group names, which are stored as one
		/// string such as "A;B;".
		/// </summary>
		private static string REG_EXPANDED_GROUP_NAMES = "Expanded_Group_Names";
		private static char REG_EXPANDED_GROUP_NAMES_SPLITTER = ';';

		protected List<ICommand> m_LeftBottomToolbar_Commands = new List<ICommand>();
		/// <summary>
		/// Names of the parameter groups shown expanded. The constructor reads them from the
		/// registry, the window's expander handlers edit them, and RegSaveData writes them back
		/// when the dialog closes.
		/// </summary>
		public HashSet<String> m_ExpandedGroupNamesSet = new HashSet<String>();

		#region BendFaces TransientGraphics
		private McTransientGraphics m_TransientGraphics = new McTransientGraphics();
		/// <summary>
		/// Marks that no transient graphics are shown; Update_BendFaceTransientGraphics resets the
		/// handle to it after hiding.
		/// </summary>
		private const int TransentGraphics_NOHANDLE = -1;
		int m_TransientGraphicsHandle_SelectedBendFace = TransentGraphics_NOHANDLE;
		#endregion

		#endregion

		#region Construction / destruction
		/// <summary>
		/// Initializes a new instance of the SolidFeatureWindowViewModel class.
		/// </summary>
		/// <remarks>
		/// Call Dispose when you are finished using the SolidFeatureWindowViewModel. The
		/// Dispose method leaves the SolidFeatureWindowViewModel in an unusable state. After
		/// calling Dispose, you must release all references to the SolidFeatureWindowViewModel so
		/// the garbage collector can reclaim the memory that the SolidFeatureWindowViewModel was occupying.
		/// </remarks>
		public SolidFeatureWindowViewModel(IFeatureElements sheetSolid, 
						double windowWidth, double windowHeight,
						string windowTitle, string regSubPath,
						string helpID,
						string optionsID = "",
						bool groupParameters = false,
						eWindowMinSize windowMinSize = eWindowMinSize.eDefValueOrXAML)
		{
			// A create-mode feature starts as not built, so CheckErrors reports a build error
			// until OnBuilt reports success.
			m_bSheetSolidBuildSuccess = !sheetSolid.SheetMetalFeature.CreateModeFeature;

			m_WindowMinSize = windowMinSize;
			if (Util.FGT(windowWidth, 0.0))
			{
				m_DefaultWindowWidth = windowWidth;
			}
			if (Util.FGT(windowHeight, 0.0))
			{
				m_DefaultWindowHeight = windowHeight;
			}
			if (!String.IsNullOrEmpty(windowTitle))
			{
				m_WindowTitle = windowTitle;
			}
			if (!String.IsNullOrEmpty(helpID))
				m_HelpID = helpID;
			if (!String.IsNullOrEmpty(optionsID))
				m_OptionsID = optionsID;

			if (!String.IsNullOrEmpty(regSubPath))
			{
				m_RegSubPath = regSubPath;
			}
			// The registry is read before the parameters are set up, so the expanded names are
			// already available when the group expanders load.
			RegReadData();

			m_SheetSolid = sheetSolid;
			if (m_SheetSolid != null && m_SheetSolid.SheetMetalFeature != null)
				m_SheetSolid.SheetMetalFeature.OnBuilt += SheetMetalFeature_OnBuilded;

			// Setting Parameters and then Selectors fills both observable collections. The
			// Selectors setter also runs CheckErrors, so the error message is set before the
			// window shows.
			Parameters = m_SheetSolid.UiElementsInfo.OfType<BindingElement>().ToList();
			Selectors = m_SheetSolid.UiElementsInfo.OfType<SelectorElement>().ToList();

            // Bottom left toolbar
            m_LeftBottomToolbar_Commands.Add(new HelpCommand(HelpID));

			// SolidFeatureError becomes a validation error only when it is non-empty; an empty
			// message yields null, meaning valid.
			AddPropertyValidationRule(() => SolidFeatureError, () => { return String.IsNullOrEmpty(SolidFeatureError) ? null : SolidFeatureError; });

			m_GroupParameters = groupParameters;

			// Prepare parameters view
			m_ParametersCollectionView = CollectionViewSource.GetDefaultView(m_ParametersCollection);
			if (m_ParametersCollectionView != null)
			{
				if (m_GroupParameters)
				{
					// Groups parameters by each element's Category property.
					m_ParametersCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
				}
			}
		}

		/// <summary>
		/// The finalizer path only hides transient graphics; unsubscribing from events happens only
		/// on an explicit Dispose.
		/// </summary>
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
		/// Repeated calls do nothing once m_bDisposed is set. The managed branch detaches from the
		/// feature's build event and from the bend-face events, while hiding the transient graphics
		/// runs on both paths.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!m_bDisposed)
			{
				if (disposing)
				{
					if (m_SheetSolid != null && m_SheetSolid.SheetMetalFeature != null)
						m_SheetSolid.SheetMetalFeature.OnBuilt -= SheetMetalFeature_OnBuilded;

					UnsubscribeFromParameters();
				}

				m_TransientGraphics.HideAll();

				m_bDisposed = true;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Changing the build result re-runs CheckErrors; setting the same value does nothing.
		/// </summary>
		private bool SheetSolidBuildSuccess
		{
			set
			{
				if (value != m_bSheetSolidBuildSuccess)
				{
					m_bSheetSolidBuildSuccess = value;

					CheckErrors();
				}
			}
			get
			{
				return m_bSheetSolidBuildSuccess;
			}
		}

		/// <summary>
		/// Window title
		/// </summary>
		public string WindowTitle
		{
			get
			{
				return m_WindowTitle;
			}
		}
		public eWindowMinSize WindowMinSize
		{
			get
			{
				return m_WindowMinSize;
			}
		}
		public double DefaultWindowWidth
		{
			get
			{
				return m_DefaultWindowWidth;
			}
		}
		public double DefaultWindowHeight
		{
			get
			{
				return m_DefaultWindowHeight;
			}
		}

		public string HelpID
		{
			get
			{
				return m_HelpID;
			}
		}
		public string OptionsID
		{
			get
			{
				return m_OptionsID;
			}
		}

		/// <summary>
		/// ParametersView will be grouped or plain
		/// </summary>
		public bool GroupParameters
		{
			get
			{
				return m_GroupParameters;
			}
		}

		/// <summary>
		/// Parameters of solid feature
		/// </summary>
		internal List<BindingElement> Parameters
		{
			get
			{
				return m_Parameters;
			}

			// Notifies and rebuilds the collection on every set, even when the same list is
			// assigned again.
			set
			{
				m_Parameters = value;
				NotifyPropertyChanged(() => Parameters);

				UpdateParametersCollection();
			}
		}

		/// <summary>
		/// Selectors of solid feature
		/// </summary>
		internal List<SelectorElement> Selectors
		{
			get
			{
				return m_Selectors;
			}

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

		/// <summary>
		/// Message if something wrong with solid feature
		/// </summary>
		public string SolidFeatureError
		{
			get
			{
				return m_SolidFeatureError;
			}
			private set
			{
				if (value != m_SolidFeatureError)
				{
					m_SolidFeatureError = value;
					NotifyPropertyChanged(() => SolidFeatureError);
				}
			}
		}

		/// <summary>
		/// Sign of dialog closing, used to avoid status check on selection changed
		/// </summary>
		public bool IsDialogClosing
		{
			get
			{
				return m_IsDialogClosing;
			}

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
			get
			{
				return m_IsDialogClosedByOK;
			}
			set
			{
				m_IsDialogClosedByOK = value;
			}
		}

	   	public ObservableCollection<BindingElement> ParametersCollection
		{
			get
			{
				return m_ParametersCollection;
			}
		}

	   	public ICollectionView ParametersCollectionView
		{
			get
			{
				return m_ParametersCollectionView;
			}
		}

		public ObservableCollection<SelectorViewModel> SelectorsCollection
		{
			get
			{
				return m_SelectorsCollection;
			}
		}

		public IEnumerable<ICommand> LeftBottomToolbar_Commands
		{
			get { return m_LeftBottomToolbar_Commands; }
		}

		public string RegSubPath
		{
			get
			{
				return m_RegSubPath;
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// The feature raises this after a build, passing the build result.
		/// </summary>
		private void SheetMetalFeature_OnBuilded(object sender, bool bBuildResult)
		{
			SheetSolidBuildSuccess = bBuildResult;
		}
        #endregion

        internal void RunSelectionLoop(ICLIMenu commandLine)
        {
        }

        /// <summary>
        /// Runs a new selector or stops the current selector.
        /// </summary>
        /// <param name="selectorVM">The selector to run next.</param>
        public void RunSelector(SelectorViewModel selectorVM)
        {
            // Records the requested selector, then stops whatever is running.
            m_NewSelector = selectorVM;

            // An active selector is marked as not running and its Selector is terminated,
            // returning at once. An active selector whose Selector is null is only marked as not
            // running. With no active selector, the command line is terminated instead, if there
            // is one.
            if (m_ActiveSelector != null)
            {
                m_ActiveSelector.Set_IsRunning(false, false);

                if (m_ActiveSelector.Selector != null)
                {
                    m_ActiveSelector.Selector.Terminate();
                    return;
                }
            }
            else if (m_CommandLine !=  null)
            {
                m_CommandLine.Terminate();
            }
        }

		/// <summary>
		/// Updates the linked collection of parameters
		/// </summary>
		private void UpdateParametersCollection()
		{
			// Old bend-face subscriptions must be removed before clearing, because
			// UnsubscribeFromParameters finds them by walking the current collection contents.
			UnsubscribeFromParameters();

			m_ParametersCollection.Clear();

			if (m_Parameters == null)
				return;

			foreach (var parameter in m_Parameters)
			{
				if (parameter != null)
				{
					// Only bend-faces parameters are subscribed, so choosing a face updates the
					// highlight.
					BendFacesElement bend_faces_elem = parameter as BendFacesElement;
					if(bend_faces_elem != null)
					{
						bend_faces_elem.SelectedBendFaceChanged += BendFaceElem_SelectedBendFaceChanged;
					}

					m_ParametersCollection.Add(parameter);
				}
			}
		}

		private void BendFaceElem_SelectedBendFaceChanged(object sender, BendFacesElement.FaceViewModel selectedFaceVM)
		{
			Update_BendFaceTransientGraphics(selectedFaceVM);
		}

		/// <summary>
		/// Updates the linked collection of selectors
		/// </summary>
		private void UpdateSelectorsCollection()
		{
			// Selector view models are recreated on every rebuild, and null entries are skipped.
			m_SelectorsCollection.Clear();

			if (m_Selectors == null)
				return;

			foreach (var selector in m_Selectors)
			{
				if (selector != null)
				{
					m_SelectorsCollection.Add(new SelectorViewModel(this, selector));
				}
			}

			CheckErrors();
		}

		/// <summary>
		/// Checks available status of solid feature
		/// </summary>
		public void CheckErrors()
		{
			// Lists every visible, unselected selector by its local name, separated by commas. For
			// example, two such selectors A and B give "A, B" with the plural phrase, and a single
			// selector with MultipleArgs also takes the plural phrase. Russian culture puts the
			// singular phrase before the names; other cultures append the phrase after a space.
			string errorMsg = String.Empty;

			if (m_Selectors != null)
			{
				int count = 0;
				bool isSeveral = false;

				foreach (var selector in m_Selectors)
				{
					if (selector != null && !selector.IsSelected && selector.IsVisible)
					{
						++count;
						if (selector.MultipleArgs || count > 1)
						{
							isSeveral = true;
						}

						if (errorMsg.Length > 0)
						{
							errorMsg += ", ";
						}
						errorMsg += selector.LocalName;
					}
				}

				if (errorMsg.Length > 0)
				{
					if (McContext.GetCulture().ThreeLetterISOLanguageName == "rus")
					{
						errorMsg = Resources.Strings.is_not_selected + errorMsg;
					}
					else
					{
						errorMsg += " ";
						errorMsg += isSeveral ? Resources.Strings.are_not_selected : Resources.Strings.is_not_selected;
					}
				}
			}


			// A failed build produces an error only when no selector is missing. For one feature
			// class, a first profile with more than one contour sets the single-contour message
			// and returns at once; every other failure gets the generic can't-build message.
			if (String.IsNullOrEmpty(errorMsg) && !this.SheetSolidBuildSuccess)
			{
				// Спецальная проверка для 3д профилей с несколькими контурами
				if(m_SheetSolid.SheetMetalFeature.ClassID == new Guid("{b83c9fc5-a446-40a6-996b-526b145eea36}"))
				{
					var folders = m_SheetSolid.SheetMetalFeature.GetProfiles();
					if(folders.Count > 0)
					{
						var viewer = new ProfileContainer();
						viewer.SetProfileID(folders.First(), m_SheetSolid.SheetMetalFeature);
						var profile = viewer.GetProfile();
						if(profile != null)
						{
							var contours = profile.GetContours(false);
							if(contours != null && contours.Count > 1)
							{
								this.SolidFeatureError = Resources.Strings.Error_SelectOneContour;
								return;
							}
						}
					}
				}

				errorMsg = Resources.Strings.Error_CantBuildFeature;
			}

			// An empty string clears the error, which the validation rule then treats as valid.
			this.SolidFeatureError = errorMsg;
		}

		#region Register persistence methods
		/// <summary>
		/// Adds the names stored in the registry value to the expanded set. Having no sub-path, no
		/// key or an empty value leaves the set unchanged, and empty pieces from the trailing
		/// separator are skipped.
		/// </summary>
		public void RegReadData()
		{
			if (String.IsNullOrEmpty(m_RegSubPath))
				return;

			var rs = new Renlelia.Settings.RegStorage($"{SmUtils.RegGetModulePath()}\\{m_RegSubPath}", RegistryHive.CurrentUser);
			if (rs == null)
				return;

			// EXPANDED_GROUP_NAMES
			String expandedNames = String.Empty;
			if (rs.ContainsKey(REG_EXPANDED_GROUP_NAMES))
				expandedNames = rs[REG_EXPANDED_GROUP_NAMES] as String;
			if (String.IsNullOrEmpty(expandedNames))
				return;
			string[] expandedNames_arr = expandedNames.Split(REG_EXPANDED_GROUP_NAMES_SPLITTER);
			if (expandedNames_arr == null)
				return;
			foreach (string str in expandedNames_arr)
			{
				if (!String.IsNullOrEmpty(str))
					m_ExpandedGroupNamesSet.Add(str);
			}
		}

		/// <summary>
		/// Writes each non-empty name followed by the separator, so two names give "A;B;". An empty
		/// set writes an empty string, which clears the stored state.
		/// </summary>
		public void RegSaveData()
		{
			if (String.IsNullOrEmpty(m_RegSubPath))
				return;

			var rs = new Renlelia.Settings.RegStorage($"{SmUtils.RegGetModulePath()}\\{m_RegSubPath}", RegistryHive.CurrentUser);
			if (rs == null)
				return;

			// EXPANDED_GROUP_NAMES
			StringBuilder expandedNames_SB = new StringBuilder();
			foreach (string str in m_ExpandedGroupNamesSet)
			{
				if (!String.IsNullOrEmpty(str))
				{
					expandedNames_SB.Append(str);
					expandedNames_SB.Append(REG_EXPANDED_GROUP_NAMES_SPLITTER);
				}
			}
			string expandedNames = expandedNames_SB.ToString();
			if (expandedNames == null)
				expandedNames = String.Empty;
			rs[REG_EXPANDED_GROUP_NAMES] = expandedNames;
		}
		#endregion

		#region BendFaces TransientGraphics
		/// <summary>
		/// Hides the previous highlight first, so at most one set of bend-face graphics is shown at
		/// a time; a null selection just clears it.
		/// </summary>
		private void Update_BendFaceTransientGraphics(BendFacesElement.FaceViewModel selectedBendFace)
		{
			// Базово - прячем краску
			m_TransientGraphics.Hide(m_TransientGraphicsHandle_SelectedBendFace);
			m_TransientGraphicsHandle_SelectedBendFace = TransentGraphics_NOHANDLE;

			// Если ничего не выбрано - ничего и не нужно
			if (selectedBendFace == null)
				return;

			// Составляем список графики для выбранного подэлемента и его опоры
			var entGeoms = new List<EntityGeometry>();

			// Для первого (под)элемента выбранного подэлемента
			var entGeoms1 = GetBendFaceTransientGraphics(selectedBendFace.FaceID1);
			if (entGeoms1 != null)
			{
				entGeoms.AddRange(entGeoms1);
			}

			// Для второго (под)элемента выбранного подэлемента
			var entGeoms2 = GetBendFaceTransientGraphics(selectedBendFace.FaceID2);
			if (entGeoms2 != null)
			{
				entGeoms.AddRange(entGeoms2);
			}

			// Отрисовываем красные подэлементы
			if (entGeoms.Count > 0)
			{
				// The handle is kept so the next call can hide these graphics.
				m_TransientGraphicsHandle_SelectedBendFace = m_TransientGraphics.Show(entGeoms);
			}
		}

		/// <summary>
		/// When objID.IsFEV holds, the geometry comes from Service.GetFEVGeometry; otherwise the
		/// preview graphics of the host or parent feature entity are used. The result is never
		/// null: it is an empty list when nothing is found.
		/// </summary>
		private List<EntityGeometry> GetBendFaceTransientGraphics(McObjectId objID)
		{
			var lst = new List<EntityGeometry>();

			if (objID.IsFEV)
			{
				var feVertex_entGeom = Pelvira.Mc3D.Service.GetFEVGeometry(objID);
				lst.Add(feVertex_entGeom);
			}
			else
			{
				var histItem = objID.GetHostFeatureOrParentId(includeParent: true).GetObjectOfType<FeatureEntity>();
				if (histItem != null)
				{
					var histItem_entGeoms = histItem.GetPreviewGraphics();
					if (histItem_entGeoms != null)
					{
						lst.AddRange(histItem_entGeoms);
					}
				}
			}

			return lst;
		}
		#endregion

		#region Subscribing/Unsubscribing from parameters events
		/// <summary>
		/// Walks the current collection rather than m_Parameters, so it must run before the
		/// collection is cleared or replaced.
		/// </summary>
		private void UnsubscribeFromParameters()
		{
			if (this.m_ParametersCollection == null)
				return;

			foreach (var parameter in this.m_ParametersCollection)
			{
				if (parameter != null)
				{
					BendFacesElement bend_faces_elem = parameter as BendFacesElement;
					if (bend_faces_elem != null)
					{
						bend_faces_elem.SelectedBendFaceChanged -= BendFaceElem_SelectedBendFaceChanged;
					}
				}
			}
		}
		#endregion
	}
}
