/*
 * Shows the bend faces of a sheet-metal feature as a bindable list for a property panel. The
 * element stores no face IDs itself. It reads the fixed face and the bend face list through
 * callbacks given to the constructor, and deletes faces through the same callbacks. UpdateUI
 * re-reads both and brings FacesCollection up to date in place: rows whose faces are still listed
 * are kept, and new rows are appended, one per bend. Each FaceViewModel carries its own Delete and
 * Delete all commands, which route back to the element's removal callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using VelleVel.Extensions;
using VelleVel.Resources;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;
using Pelvira.ObjectModel;
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
	internal class BendFacesElement : BindingElement
	{
		#region Fields
		private SmSheetMetalFeature m_sheetMetalFeature = null;
		protected PropertyInfo m_propertyListInfo = null;
		#endregion //Fields

		#region Constructor
		/// <summary>
		/// Stores the owner and the callbacks, builds the UI info from the name, and fills both
		/// display values and the face list at once, so the panel has data before the first
		/// UpdateUI. Throws if the list, main-ID or single-remove callback is missing. The
		/// remove-all callback may be null, in which case Delete all does nothing.
		/// </summary>
		public BendFacesElement(SmSheetMetalFeature owner, GetMainObjectId OnGetMainObjectId, GetListObjectIds OnGetListObjectIds, RemoveObjectId OnRemoveObjectId, RemoveAllObjectIds OnRemoveAllObjectIds, string name, string listName) : base(owner)
		{
			m_sheetMetalFeature = owner;
			DoGetListObjectIds = OnGetListObjectIds;
			DoGetMainObjectId = OnGetMainObjectId;
			DoRemoveObjectId = OnRemoveObjectId;
			DoRemoveAllObjectIds = OnRemoveAllObjectIds;

			if (DoGetListObjectIds == null || DoGetMainObjectId == null || DoRemoveObjectId == null)
				throw new Exception("Не заданы callback'и для ListElement");

			m_uiElementInfoBuilder = new UIElementInfo.UIElementInfoBuilder();
			m_uiElementInfoBuilder.SetLocalName(name);
			FacesListDisplayName = listName;

			m_uIElementInfo = m_uiElementInfoBuilder.Build();
			Update_FixedFaceDisplayName();

			Update_FacesCollection();

			// Delete all is enabled only while the list has rows; Update_FacesCollection raises
			// CanExecuteChanged so the button follows the list.
			m_BendFacesList_Commands.Add(new CommandItem(Strings.DeleteAll, BendFacesList_DeleteAll_ExecuteDelegate)
								{ CanExecuteEvent = BendFacesList_DeleteAll_CanExecuteDelegate });
		}
		#endregion //Constructor

		private string m_strFixedFaceDisplayName = string.Empty;
		private string m_strFacesListDisplayName = string.Empty;

		private ObservableCollection<FaceViewModel> m_FacesCollection = new ObservableCollection<FaceViewModel>();

		protected List<ICommand> m_BendFacesList_Commands = new List<ICommand>();

		public delegate McObjectId GetMainObjectId();
		public delegate List<McObjectId> GetListObjectIds();
		public delegate void RemoveObjectId(McObjectId obj);
		public delegate void RemoveAllObjectIds();
		GetMainObjectId DoGetMainObjectId = null;
		GetListObjectIds DoGetListObjectIds = null;
		RemoveObjectId DoRemoveObjectId = null;
		RemoveAllObjectIds DoRemoveAllObjectIds = null;

		public delegate bool CheckVisibility();

		public CheckVisibility DoCheckVisibility;

		private FaceViewModel m_SelectedBendFace;

		private UIElementInfo.UIElementInfoBuilder m_uiElementInfoBuilder;

		#region ValueProperty

		/// <summary>
		/// Reports the fixed face ID from the callback, boxed. Assignments are ignored; faces
		/// change only through the removal callbacks.
		/// </summary>
		public override object Value
		{
			get
			{
				if (DoGetMainObjectId != null)
					return DoGetMainObjectId();

				return null;
			}
			set
			{

			}
		}

		public string FixedFaceDisplayName
		{
			get { return m_strFixedFaceDisplayName; }
			private set
			{
				if (m_strFixedFaceDisplayName != value)
				{
					m_strFixedFaceDisplayName = value;
					NotifyPropertyChanged(Util.GetNameOf(() => FixedFaceDisplayName));
				}
			}
		}

		public string FacesListDisplayName
		{
			get { return m_strFacesListDisplayName; }
			private set
			{
				if (m_strFacesListDisplayName != value)
				{
					m_strFacesListDisplayName = value;
					NotifyPropertyChanged(Util.GetNameOf(() => FacesListDisplayName));
				}
			}
		}

		public IReadOnlyCollection<FaceViewModel> FacesCollection
		{
			get { return m_FacesCollection; }
		}

		/// <summary>
		/// Notifies binding first, then raises SelectedBendFaceChanged with the new face, which is
		/// null when its row disappears.
		/// </summary>
		public FaceViewModel SelectedBendFace
		{
			get { return m_SelectedBendFace; }
			set
			{
				if (value != m_SelectedBendFace)
				{
					m_SelectedBendFace = value;
					NotifyPropertyChanged(Util.GetNameOf(() => SelectedBendFace));

					SelectedBendFaceChanged?.Invoke(this, m_SelectedBendFace);
				}
			}
		}

		/// <summary>
		/// Событие на изменение выбора в таблице
		/// </summary>
		public event EventHandler<FaceViewModel> SelectedBendFaceChanged;


		public IEnumerable<ICommand> BendFacesList_Commands
		{
			get { return this.m_BendFacesList_Commands; }
		}
		#endregion //ValueProperty

		#region Methods
		public override void UpdateUI()
		{
			base.UpdateUI();
			Update_FixedFaceDisplayName();
			Update_FacesCollection();
		}

		/// <summary>
		/// Uses the host feature name when the ID resolves to a feature, otherwise the ID's own
		/// text. A null ID leaves an empty string; the starred not-selected marker appears only
		/// when the main-ID callback itself is absent.
		/// </summary>
		private void Update_FixedFaceDisplayName()
		{
			string displayName = String.Empty;
			if (DoGetMainObjectId != null)
			{
				var objId = DoGetMainObjectId.Invoke();
				if (!objId.IsNull)
				{
					var hostFeature = objId.GetHostFeatureOrParentId(true).GetObjectOfType<FeatureEntity>();

					if (hostFeature != null)
						displayName = hostFeature.Name;
					else
						displayName = objId.ToString();
				}
			}
			else
			{
				StringBuilder displayNameBuilder = new StringBuilder();
				displayNameBuilder.Append("**");
				displayNameBuilder.Append(Strings.NotSelected);
				displayNameBuilder.Append("**");
				displayName = displayNameBuilder.ToString();
			}

			FixedFaceDisplayName = displayName ?? String.Empty;
		}

		/// <summary>
		/// Updates the bound collection from the callback's ID list instead of rebuilding it, so
		/// surviving rows keep their view model and selection.
		/// </summary>
		private void Update_FacesCollection()
		{
			List<McObjectId> facesIdList = null;

			if (DoGetListObjectIds != null)
				facesIdList = DoGetListObjectIds.Invoke();

			if (facesIdList.Count == 0)
			{
				m_FacesCollection.Clear();
				return;
			}
			else
			{
				// Walks backwards so RemoveAt does not shift rows not yet visited. A row stays if
				// either of its IDs is still listed, and its IDs are then dropped from the working
				// list, leaving only IDs without a row. Example: rows (A,B) and (C,D) with list
				// [A,B,E]: (C,D) is removed, (A,B) is kept, and the list becomes [E].
				for (int i = m_FacesCollection.Count - 1; i >= 0; --i)
				{
					var faceVM = m_FacesCollection[i];

					if (faceVM == null || facesIdList.Find(o => { return o == faceVM.FaceID1 || o == faceVM.FaceID2; }).IsNull)
					{
						m_FacesCollection.RemoveAt(i);
						continue;
					}

					facesIdList.Remove(faceVM.FaceID1);
					facesIdList.Remove(faceVM.FaceID2);
				}

				// With no new IDs left, the method stops here; the command refresh and selection
				// check below run only after new rows are appended.
				if (facesIdList.Count == 0)
					return;

				// Each remaining ID is turned into a C3D face and paired with its opposite bend
				// face. IDs that are null or fail either step are logged and skipped. The map ties
				// each listed face's pointer back to its ID.
				List<List<MbFace>> listBendFacePairs = new List<List<MbFace>>();
				Dictionary<MbRefItemPtr, McObjectId> mapMbFaceMcObjectId = new Dictionary<MbRefItemPtr, McObjectId>();
				foreach (var faceID in facesIdList)
				{
					if (faceID.IsNull)
					{
						McContext.DebugOutputMessage(GetType().Name + " Массив facesIdList содержит пустой McObjectId!");
						continue;
					}

					MbFace face = faceID.ConvertToC3D<MbFace>();
					if (face == null)
					{
						McContext.DebugOutputMessage(GetType().Name + " Преобразование McObjectId в MbFace завершилось ошибкой!");
						continue;
					}

					MbFace pairFace = face.GetPairBendFace();
					if (pairFace == null)
					{
						McContext.DebugOutputMessage(GetType().Name + " Парная грань сгиба не получена!");
						continue;
					}

					mapMbFaceMcObjectId.Add(face.MPtr, faceID);


					// A pair is added only if no earlier pair already holds both faces, so two
					// listed sides of one bend give one row. Example: list [E,F], where F is the
					// pair of E, gives the single pair [E,F].
					if (listBendFacePairs.Find(o => o.Find(oo => oo.EqualsPtr(face)) != null && o.Find(oo => oo.EqualsPtr(pairFace)) != null) == null)
						listBendFacePairs.Add(new List<MbFace>() { face, pairFace });
				}

				foreach (var listBendFacePair in listBendFacePairs)
				{
					// The first face always came from the list, so its ID is in the map. The
					// second face's ID is found only if it was listed too; otherwise FaceID2 is
					// Null.
					var ID1 = mapMbFaceMcObjectId[listBendFacePair[0].MPtr];
					McObjectId ID2;
					if (!mapMbFaceMcObjectId.TryGetValue(listBendFacePair[1].MPtr, out ID2))
						ID2 = McObjectId.Null;
					var viewModel = new FaceViewModel(this, ID1, ID2);

					m_FacesCollection.Add(viewModel);
				}
			}

			// Makes the UI re-query CanExecute, so Delete all turns on once rows exist.
			if (m_BendFacesList_Commands != null)
			{
				foreach (var command in m_BendFacesList_Commands)
				{
					if (command != null)
						command.RaiseCanExecuteChangedEvent();
				}
			}

			// Clears the selection when its row was removed, which raises SelectedBendFaceChanged
			// with null.
			if (!m_FacesCollection.Contains(SelectedBendFace))
				SelectedBendFace = null;
		}

		/// <summary>
		/// Uses the owner's predicate when it is set; otherwise the element is always visible.
		/// </summary>
		public override void UpdateState()
		{
			if (DoCheckVisibility != null)
				IsVisible = DoCheckVisibility();
			else
				IsVisible = true;
		}

		/// <summary>
		/// Only the row's FaceID1 goes to the removal callback. The row itself goes away at the
		/// next refresh in which neither of its IDs is listed.
		/// </summary>
		private void DeleteFace(FaceViewModel face)
		{
			if (face == null)
				return;

			if (DoRemoveObjectId != null)
				DoRemoveObjectId(face.FaceID1);
		}

		private void DeleteAllFaces()
		{
			if (DoRemoveAllObjectIds != null)
				DoRemoveAllObjectIds();
		}
		#endregion //Methods

		#region Commands
		private bool BendFacesList_DeleteAll_CanExecuteDelegate(object parameter)
		{
			if (m_FacesCollection == null)
				return false;

			if (m_FacesCollection.Count == 0)
				return false;

			return true;
		}

		private void BendFacesList_DeleteAll_ExecuteDelegate(object parameter)
		{
			DeleteAllFaces();
		}
		#endregion //Commands

		/// <summary>
		/// Класс для организации обертки над списочными элементами
		/// </summary>
		public class FaceViewModel : ViewModelBase
		{
			private BendFacesElement m_ParentElem;
			private McObjectId m_FaceID1 = McObjectId.Null;
			private McObjectId m_FaceID2 = McObjectId.Null;

			private string m_strDisplayName = String.Empty;

			private List<ICommand> m_ContextMenuCommands = new List<ICommand>();

			#region Constructor
			/// <summary>
			/// The display name is computed once, from FaceID1. Neither command has a CanExecute,
			/// so both are always enabled.
			/// </summary>
			public FaceViewModel(BendFacesElement parentElem, McObjectId faceID1, McObjectId faceID2)
			{
				m_ParentElem = parentElem;
				m_FaceID1 = faceID1;
				m_FaceID2 = faceID2;

				Update_DisplayName();

				m_ContextMenuCommands.Add(new CommandItem(Strings.Delete, Delete_ExecuteDelegate));

				m_ContextMenuCommands.Add(new CommandItem(Strings.DeleteAll, DeleteAll_ExecuteDelegate));

			}
			#endregion //Constructor

			#region ValueProperty		
			public McObjectId FaceID1
			{
				get { return m_FaceID1; }
			}

			public McObjectId FaceID2
			{
				get { return m_FaceID2; }
			}

			public string DisplayName
			{
				get { return m_strDisplayName; }
				private set
				{
					if (value != m_strDisplayName)
					{
						m_strDisplayName = value;
						NotifyPropertyChanged(Util.GetNameOf(() => DisplayName));
					}
				}
			}

			public IReadOnlyList<ICommand> ContextMenuCommands
			{
				get { return m_ContextMenuCommands; }
			}
			#endregion //ValueProperty

			#region Methods
			/// <summary>
			/// Falls back to the starred no-name marker when FaceID1 is null or resolves to an
			/// empty name.
			/// </summary>
			private void Update_DisplayName()
			{
				string displayName = String.Empty;
								
				if (!m_FaceID1.IsNull)
				{
					var hostFeature = m_FaceID1.GetHostFeatureOrParentId(true).GetObjectOfType<FeatureEntity>();

					if (hostFeature != null)
						displayName = hostFeature.Name;
					else
						displayName = m_FaceID1.ToString();
				}

				if(String.IsNullOrEmpty(displayName))
				{
					StringBuilder displayNameBuilder = new StringBuilder();
					displayNameBuilder.Append("**");
					displayNameBuilder.Append(Strings.NoName);
					displayNameBuilder.Append("**");
					displayName = displayNameBuilder.ToString();
				}

				DisplayName = displayName ?? String.Empty;
			}
			#endregion //Methods

			private void Delete_ExecuteDelegate(object parameter)
			{
				if (m_ParentElem != null)
					m_ParentElem.DeleteFace(this);
			}

			private void DeleteAll_ExecuteDelegate(object parameter)
			{
				if (m_ParentElem != null)
					m_ParentElem.DeleteAllFaces();
			}
		}
	}
}
