/*
 * Wraps one specification object as a node of a WPF tree. Each node keeps the object's ID, a link
 * to its parent node and an observable list of child nodes, shown through a default collection
 * view sorted ascending by SortOrder. The first constructor builds the whole subtree recursively
 * from a SpecObjectTreeNode, while the second makes a node from an ID alone with no children. Both
 * constructors read the expanded state from SpecRoot and then work out the display name and sort
 * order from the live object. When a node's sort order changes, it commits itself through its
 * parent's editable view so that the parent re-sorts it.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;

using Pelvira;
using Pelvira.Model;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;

using Pelvira.Wpf;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.ViewModels.Windows;
using Pelvira.Symbols.Specification;


namespace McSpec.ViewModels
{
	public class MFC_SpecObjectNode_ViewModel : ViewModelBase
	{
		#region Constructor
		public MFC_SpecObjectNode_ViewModel(MFC_SpecObjectNode_ViewModel parent, SpecObjectTreeNode specObjNode)
		{
			m_Parent = parent;
			if (specObjNode != null)
			{
				m_SpecObjID = specObjNode.SpecObjID;

				List<SpecObjectTreeNode> children = specObjNode.GetChildren();
				if (children != null)
				{
					foreach (SpecObjectTreeNode c in children)
					{
						if (c != null)
						{
							// Children with a null ID get no node, so every node added here has a
							// non-null SpecObjID.
							if (!c.SpecObjID.IsNull)
							{
								m_Children.Add(new MFC_SpecObjectNode_ViewModel(this, c));
							}
						}
					}
				}
			}
			// When specObjNode is null, m_SpecObjID is still McObjectId.Null, so SpecRoot is asked
			// about the null ID.
			IsExpanded = SpecRoot.IsExpanded(m_SpecObjID);

			// Create view for children
			m_ChildrenView = CollectionViewSource.GetDefaultView(m_Children) as ListCollectionView;
			if (m_ChildrenView != null)
			{
				// Sorting goes by the SortOrder property name, and a changed value only moves the
				// item once CommitEdit is run on it.
				m_ChildrenView.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
			}

			// During construction this node is not yet in its parent's Children, because the
			// parent adds it only after this constructor returns.
			UpdateName();
			Update_SortOrder();
		}
		public MFC_SpecObjectNode_ViewModel(MFC_SpecObjectNode_ViewModel parent, McObjectId specObjID)
		{
			m_Parent = parent;
			m_SpecObjID = specObjID;
			IsExpanded = SpecRoot.IsExpanded(m_SpecObjID);

			// Create view for children
			m_ChildrenView = CollectionViewSource.GetDefaultView(m_Children) as ListCollectionView;
			if (m_ChildrenView != null)
			{
				m_ChildrenView.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
			}

			UpdateName();
			Update_SortOrder();
		}
		#endregion

		#region Подчиненность
		private MFC_SpecObjectNode_ViewModel m_Parent = null;
		public MFC_SpecObjectNode_ViewModel Parent
		{
			get => m_Parent;
		}
		#endregion

		#region Коллекция дочерних элементов
		private ObservableCollection<MFC_SpecObjectNode_ViewModel> m_Children = new ObservableCollection<MFC_SpecObjectNode_ViewModel>();
		public ObservableCollection<MFC_SpecObjectNode_ViewModel> Children
		{
			get => m_Children;
		}
		#endregion

		#region Коллекция дочерних элементов (представлене)
		private ListCollectionView m_ChildrenView = null;
		/// <summary>
		/// This is null when the default view is not a ListCollectionView, and CommitEdit then does
		/// nothing.
		/// </summary>
		public IEditableCollectionView ChildrenView
		{
			get => m_ChildrenView;
		}
		#endregion

		#region Спецификация
		private McObjectId m_SpecObjID = McObjectId.Null;
		public McObjectId SpecObjID
		{
			get => m_SpecObjID;
		}
		/// <summary>
		/// The object is looked up again on every access, and the result is null when the ID is
		/// null or the object is not an McSpecificationObject.
		/// </summary>
		public McSpecificationObject SpecObject
		{
			get
			{
				if (!m_SpecObjID.IsNull)
				{
					return McObjectManager.GetObject(m_SpecObjID) as McSpecificationObject;
				}
				return null;
			}
		}
		#endregion

		#region Признак выделения элемента
		private bool m_IsSelected = false;
		public bool IsSelected
		{
			get => m_IsSelected;
			set
			{
				if (m_IsSelected != value)
				{
					m_IsSelected = value;
					NotifyPropertyChanged(() => IsSelected);
				}
			}
		}
		#endregion

		#region Признак развернутости элемента
		private bool m_IsExpanded = false;
		public bool IsExpanded
		{
			get => m_IsExpanded;
			set
			{
				if (m_IsExpanded != value)
				{
					m_IsExpanded = value;
					NotifyPropertyChanged(() => IsExpanded);
				}
			}
		}
		#endregion

		#region Рисунок элемента
		public ImageSource Image
		{
			get => ImageStore.AssemblyUnit_ImageSource;
		}
		#endregion

		#region Текст элемента
		private string m_strName = string.Empty;
		public string Name
		{
			get => m_strName;
			private set
			{
				if (value != m_strName)
				{
					m_strName = value;
					NotifyPropertyChanged(() => Name);
				}
			}
		}
		/// <summary>
		/// The name is built as the trimmed designation, a space, then the denomination; for
		/// designation "A.01" and denomination "Frame" the result is "A.01 Frame".
		/// </summary>
		public void UpdateName()
		{
			string name = string.Empty;
			McSpecificationObject specObj = SpecObject;
			if (specObj != null)
			{
				name = specObj.Get_Designation();
				name = name.Trim();

				string denomination = specObj.Get_Denomination();
				denomination = denomination.Trim();

				if (denomination.Length > 0)
				{
                    string appendName = string.Empty;

					// Если в наименовании есть "Сборочный чертеж" - отбросим хвост такой длины
					string dsgnWDA = "Сборочный чертеж";
					// If the phrase occurs anywhere, the last 16 characters are cut off, whatever
					// the phrase's position: "Frame Сборочный чертеж" (22 chars) gives iLen 6 and
					// "Frame ", with its trailing space kept. A denomination equal to the phrase
					// gives iLen 0, and nothing is appended.
					if (denomination.LastIndexOf(dsgnWDA) >= 0)
					{
						int iLen = denomination.Length - dsgnWDA.Length;
						if (iLen > 0)
						{
							appendName = denomination.Substring(0, iLen);
						}
					}
					else appendName = denomination;

					if (appendName.Length > 0)
					{
                        if (name.Length > 0)
						{
							name += " ";
						}
						name += appendName;
					}
				}
				// The fallback applies only when the object exists, so a node without an object
				// gets an empty Name.
				if (name.Length == 0)
				{
					name = "(" + Resources.Strings.AssemblyUnit + ")";
				}
            }
			Name = name;
		}
		#endregion

		#region Порядок сортировки
		private int m_iSortOrder = -1;
		public int SortOrder
		{
			get => m_iSortOrder;
		}
		/// <summary>
		/// Reads the sort-order field of this object's record in its parent specification. Any
		/// early return leaves m_iSortOrder unchanged, because the local -1 is never stored. A
		/// non-int field value stores -1.
		/// </summary>
		public void Update_SortOrder()
		{
			int sortOrder = -1;
			McSpecificationObject specObj = SpecObject;
			if (specObj == null) return;

			int recIDInParent = specObj.Get_RecordID_InParentSpec();
			if (recIDInParent < 0) return;

			McObjectId idParent = specObj.Get_ParentSpecObject();
			if (idParent.IsNull) return;

			McSpecificationObject pSpecObj = McObjectManager.GetObject(idParent) as McSpecificationObject;
			if (pSpecObj == null) return;

			McSpecification pSpec = pSpecObj.getSpecification();
			if (pSpec == null) return;

			Object sortOrderValue = pSpec.GetRecordData(recIDInParent, (int)SpecStandartFields.SpecFieldSortOrder);
			if (sortOrderValue is int) sortOrder = (int)sortOrderValue;

			if (sortOrder != m_iSortOrder)
			{
				m_iSortOrder = sortOrder;
				NotifyPropertyChanged(() => this.SortOrder);
				CommitEdit();
			}
		}
		/// <summary>
		/// EditItem followed by CommitEdit on the parent's view makes the ListCollectionView
		/// re-place this item under its active sort.
		/// </summary>
		public void CommitEdit()
		{
			MFC_SpecObjectNode_ViewModel p = Parent;
			if (p == null) return;

			IEditableCollectionView childrenView = p.ChildrenView;
			if (childrenView == null) return;

			childrenView.EditItem(this);
			childrenView.CommitEdit();
		}
		#endregion

		/// <summary>
		/// Searches the descendants depth-first in pre-order, checking each child before its
		/// subtree, and returns the first match. This node itself is never compared.
		/// </summary>
		public MFC_SpecObjectNode_ViewModel FindSpecObjNodeVM(McObjectId specObjID)
		{
			if (specObjID.IsNull) return null;
			if (m_Children == null) return null;

			foreach (MFC_SpecObjectNode_ViewModel c in m_Children)
			{
				if (c != null)
				{
					if (c.SpecObjID == specObjID)
					{
						return c;
					}
					MFC_SpecObjectNode_ViewModel foundNode = c.FindSpecObjNodeVM(specObjID);
					if (foundNode != null)
					{
						return foundNode;
					}
				}
			}
			return null;
		}
	}
}
