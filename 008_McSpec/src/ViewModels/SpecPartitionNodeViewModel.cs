using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols.Specification;
using McSpec.Resources;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Pelvira.Symbols.Specification.Tree;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.ViewModels;
using System.Collections;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Wpf.Views;
using System.Windows;
using Pelvira.Wpf.ViewModels.Inspector;
using Pelvira.AplicationServices;

namespace McSpec.ViewModels
{
	/// <summary>
	/// Section folder of a spec. Its children are the records that match m_filter, and they are
	/// built only while the folder is expanded.
	/// </summary>
	public class SpecPartitionNodeViewModel : SpecBaseNodeViewModel
	{
		private Dictionary<SpecStandartFields, List<object>> m_filter = null;
		/// <summary>
		/// -1 never equals a real revision, so the first synchronization with children always
		/// rebuilds them.
		/// </summary>
		private long m_ProjectTreeRevision = -1;
		private McObjectId m_ParentSpecObjectID = McObjectId.Null;
		private string m_strLocalName = string.Empty;
		private int m_iPartSortIndex = -1;

		#region CTOR, methods.

		public SpecPartitionNodeViewModel(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec,
										  Dictionary<SpecStandartFields, List<object>> filter, List<SpecRecord> contentRecords) : base(parentNodeVM)
		{
			this.m_filter = filter;
			
			// The Null id is passed because this command is not bound to a particular object.
			m_cmds.Add(new CmdCreateEntry(McObjectId.Null, false, false));

			var parentNode = GetParent_AssemblyUnit();
			if (parentNode != null) {
				this.m_ParentSpecObjectID = parentNode.SpecObjID;
			}

			// Runs after m_ParentSpecObjectID is set, because IsExpanded, which Synchronize reads,
			// is looked up by that id.
			Synchronize(parentNodeVM, parentSpec, contentRecords, filter);
		} // SpecPartitionNodeViewModel

		#endregion

		#region Properties

		public override ImageSource Image {   get { return ImageStore.Folder_ImageSource; }
											  set { NotifyPropertyChanged<ImageSource>(() => Image); } }
		public override string Name
		{
			get { return m_strLocalName; }
		} // Name

		// Раздел спецификации, которому отвечает данная секция.
		public int PartitionID
		{
			get {
				// The section comes from the first SECTION value in the filter, and only when that
				// value is a boxed int. Any other case gives -1.
				if (m_filter != null && m_filter.ContainsKey(Pelvira.Symbols.Specification.SpecStandartFields.SECTION)) {
					var list = m_filter[Pelvira.Symbols.Specification.SpecStandartFields.SECTION];
					if (list != null && list.Count > 0) {
						var content = list[0];
						if (content is int) {
							return (int)content;
						}
					}
				}
				return -1;
			}
		} // Section

		public int PartSortIndex { get { return m_iPartSortIndex; }
								   private set {if (value != m_iPartSortIndex) { m_iPartSortIndex = value;
												NotifyPropertyChanged<int>(() => PartSortIndex);}}}

		public override bool IsExpanded
		{
			get {
				// The expanded state is not kept in the node. It lives in SpecRoot, keyed by
				// parent spec id and filter, so it survives rebuilding the node.
				return SpecRoot.IsExpanded(this.m_ParentSpecObjectID, m_filter);
			}
			set {
				// The state is stored before the children are loaded, so InternalSynchronize sees
				// the new value.
				SpecRoot.Set_IsExpanded(this.m_ParentSpecObjectID, m_filter, value);

				if (value) {
					var parent = this.GetParent_AssemblyUnit();
					if (parent != null ) {
						var parentSpecObj = parent.SpecObject;
						if (parentSpecObj != null ) {
							var parentSpec = parentSpecObj.getSpecification();
							if (parentSpec != null ) {
								// On expand the records are read fresh from the spec, not taken
								// from the caller. Only the children are synced here, not the
								// properties.
								var records = McSpecHelper.GetRecords(parentSpec, m_filter);
								// После того как isExpanded == true синхронизируем дочерние объекты:
								var nodeVM = this.CreatingParent as SpecBaseNodeViewModel;
								InternalSynchronize(nodeVM, parentSpec, records, true, false);
							}
						}
					}
				}
				NotifyPropertyChanged<bool>(() => IsExpanded);
			}
		} // IsExpanded

		/// <summary>
		/// Records are ordered by SortOrder, not by name.
		/// </summary>
		protected override IComparer ChildrenComparer { get { return new DefaultFolderSorter(); } }

		public Dictionary<SpecStandartFields, List<object>> Filter { get { return this.m_filter; } }

		#region Synchronize.

		/// <summary>
		/// Вызывается не ради синхронизации данных спецификации и объектов WPF, а ради пополнения информации о ней! Именно так!
		/// </summary>
		public void Synchronize(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec,
								List<SpecRecord> contentRecords, Dictionary<SpecStandartFields, List<object>> filter)
		{
			this.m_filter = filter;
			
			// Children are loaded only if SpecRoot says the folder is expanded. A collapsed folder
			// only gets a null placeholder.
			InternalSynchronize(parentNodeVM, parentSpec, contentRecords, this.IsExpanded, true);
		} // Synchronize
		
		private void InternalSynchronize(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec,
						  List<SpecRecord> contentRecords, bool bSynchronizeChildren, bool bSynchronizeProperties)
		{
			bool bNeedToEdit = false;

			if (bSynchronizeProperties) {
				// Обновляем свойства узла из спецификации:
				bNeedToEdit |= Update_Name(parentSpec);
				bNeedToEdit |= Update_PartSortIndex(parentSpec);

				// Обновляем операционность:
				Update_IsSupported(parentNodeVM);

				if (bNeedToEdit ) {
					// Re-sorts this node in its parent after its name or index has changed.
					CommitEdit();
				}
			}

			// Дочерние объекты обновляем всегда при двух случаях:
			if (bSynchronizeChildren) {
				// Children are rebuilt only when the project revision differs from the one last
				// read. Expanding again with no change keeps the current children.
				if (this.m_ProjectTreeRevision != SpecRoot.ProjectTreeRevision) {
					// Удостоверяемся не изменились ли записи:
					// Это заход при инициализации SpecPartitionNodeViewModel или при закрытии спецификации.
					// Но если ничего не изменилось в проекте и мы вернулись по экстендеру, чтобы ничего не делаем.

					List<ITreeViewModelEx> oldChildren = new List<ITreeViewModelEx>();
					// Snapshot of the current children. Whatever is still left in it after
					// matching gets removed.
					oldChildren.AddRange(this.m_children);

					// Необходим ID объекта спецификации, к которому привязаны записи.
					// Необходим для того чтобы когда мы синхронизируемся по вложенным документам
					// и переделываем данный узел дочерней спецификации SpecDocument_ViewModel
					// определить какие именно записи внутри наш и чьи-то еще.
					McObjectId parentSpecObjectID = McObjectId.Null;
					var parent = this.GetParent_AssemblyUnit();
					if (parent != null) {
						parentSpecObjectID = parent.SpecObjID;
					}

					// With no owning assembly unit, no records are matched, and every old child is
					// removed.
					if (!parentSpecObjectID.IsNull) {
						List<SpecObjectTreeNode> uidToObjIDDict = null;
						int iPartitionId = this.PartitionID;
						if ((int)SpecStandartPartitions.AssemblyUnits == iPartitionId) {
							// Only the assembly-unit section needs the object tree, to map each
							// record to its child spec object. For other sections the list stays
							// null.
							uidToObjIDDict = SpecObjectTreeNode.GetSpecObjectsTree();
						}

						foreach (var rec in contentRecords) {
							bool bIsNew = true;
							int curAddedRecordID = rec.GetUID();
							McObjectId curSpecObjectIDForRec = McObjectId.Null;
							// The record's UID together with the owning spec id picks out the
							// child spec object.
							var specObj = McSpecHelper.FindChildSpecObj(uidToObjIDDict, parentSpecObjectID, curAddedRecordID);
							if (specObj != null) {
								curSpecObjectIDForRec = specObj.ID;
							}

							SpecRecNodeViewModel existingVM = null;
							foreach (var child in m_children) {
								var vm = child as SpecBaseNodeViewModel;
								if (vm != null) {
									var vmRec = vm as SpecRecNodeViewModel;
									if (vmRec != null) {
										if (vmRec.RecordID == curAddedRecordID) {
											bool bFullEqual = false;
											var saVM = vmRec as SpecAssemblyUnitViewModel;
											if (saVM != null) {
												// An assembly-unit node matches only if its spec
												// object id also matches. So the same UID bound to
												// another object creates a new node.
												if (curSpecObjectIDForRec == saVM.SpecObjID) {
													bFullEqual = true;
												}
											} else {
												bFullEqual = true;
											}
											
											if (bFullEqual) {
												// Нашли запись.
												existingVM = vmRec;
												break;
											}
										}
									}
								}
							}

							if (existingVM != null) {
								bIsNew = false;
							}
							if (!bIsNew) {
								oldChildren.Remove(existingVM);
								existingVM.Synchronize(this, parentSpec, rec);
							} else {
								// Создаем дочерний объект:
								this.m_children.Add(CreateChildren(parentSpec, rec, curSpecObjectIDForRec));
							}
						}
					}

					// Мы не смогли удалить их в процессе цикла, потому что это вызвало бы Exception.
					// Добавлять новые значения, но не удалять старые:
					foreach (var oldRec in oldChildren) {
						// A child still in the snapshot had no matching record in this pass.
						this.m_children.Remove(oldRec);
					}

					// The revision is stored only after a full rebuild. The collapsed branch below
					// leaves it as it was, so the first expand always rebuilds.
					this.m_ProjectTreeRevision = SpecRoot.ProjectTreeRevision;
				} else {
					// Ничего не делаем, потому что все уже считали, а заход был от раскрывателя.
				}
			} else {
				// ВАЖНО!!!
				// Древовидный метод, вызывается WPF при инициализации для узлов,
				// которые имеют дочерние узлы и свернуты.
				// Мы же перед этим ничего не инициализируем.
				// Поэтому тут делаем поправку:
				if (contentRecords.Count > 0) {
					// Бывает и пустой результат contentRecords, в результате которого ставить Dummy не нужно:
					if (this.m_children.Count == 0) {
						// A null placeholder makes WPF show an expander on a collapsed folder that
						// has records. It is replaced on the first expand, because the stored
						// revision is still stale then.
						this.m_children.Add(null);
					}
				} else {
					if (this.m_children.Count > 0) {
						// With no records the placeholder or old children are removed, so no
						// expander is shown.
						this.m_children.Clear();
					}
				}
			}
		} // InternalSynchronize

		private bool Update_Name( McSpecification parentSpec )
		{
			string strNewUsefulName = string.Empty;
			var sectionId = this.PartitionID;
			if (sectionId >= 0 && parentSpec != null) {
				// With no section or no spec the name becomes empty, which still counts as a
				// change when it differs.
				strNewUsefulName = parentSpec.GetPartitionName(sectionId);
			}
			if (string.Compare(strNewUsefulName, this.m_strLocalName) != 0) { // Свойство отличается.
				this.m_strLocalName = strNewUsefulName;
				NotifyPropertyChanged<string>(() => Name);
				return true;
			}
			return false;
		} // Update_Name

		private bool Update_PartSortIndex( McSpecification parentSpec )
		{
			int iPartSortIndex_New = -1;
			var sectionId = this.PartitionID;
			if (parentSpec != null && sectionId >= 0) {
				iPartSortIndex_New = parentSpec.GetPartitionIndex(sectionId);
			}
			if (iPartSortIndex_New != this.PartSortIndex) {
				this.PartSortIndex = iPartSortIndex_New;
				return true;
			}
			return false;
		} // Update_PartSortIndex

		private SpecBaseNodeViewModel CreateChildren(McSpecification parentSpec, SpecRecord record, McObjectId childSpecObjID)
		{
			if (record != null ) {
				// Field 0 of the record is read as the section id.
				var sectionId = record.GetFieldCont((int)SpecStandartFields.SECTION);
				if (sectionId is int) {
					SpecStandartPartitions eSections = (SpecStandartPartitions) ((int) sectionId);
					if (SpecStandartPartitions.AssemblyUnits == eSections ) {
						// An assembly-unit record with no child spec object falls through to a
						// plain SpecRecNodeViewModel.
						if (!childSpecObjID.IsNull) {
							return new SpecAssemblyUnitViewModel(childSpecObjID, this, parentSpec, record);
						}
					} else if ( eSections == SpecStandartPartitions.Documentation ) {
						return new SpecDocument_ViewModel(this, parentSpec, record);
					} else if (eSections == SpecStandartPartitions.Complexes) {
						return new SpecComplexViewModel(this, parentSpec, record);
					} else if (eSections == SpecStandartPartitions.SetsOfProducts) {
						return new SpecKit_ViewModel(this, parentSpec, record);
					} else if ( eSections == SpecStandartPartitions.Materials) {
						return new SpecMaterial_ViewModel(this, parentSpec, record);
					} else if (eSections == SpecStandartPartitions.StandardProducts || eSections == SpecStandartPartitions.OtherProducts) {
						return new SpecProduct_ViewModel(this, parentSpec, record);
					} else if ( eSections == SpecStandartPartitions.AssemblyParts ) {
						return new SpecDetailViewModel(this, parentSpec, record);
					}
				}
				// В крайнем случае, если сюда дошло, оно непоонятно что. Попробуем просто сделать обычной строкой:
				return new SpecRecNodeViewModel(this, parentSpec, record);
			}
			return null;
		} // CreateChildren

		#endregion

		#region Tools.

		public class DefaultFolderSorter : IComparer
		{
			public int Compare(object x, object y )
			{
				if (x is SpecRecNodeViewModel recX && y is SpecRecNodeViewModel recY) {
					// Subtraction could overflow for extreme SortOrder values. Any pair that is
					// not two records compares as equal.
					return recX.SortOrder - recY.SortOrder;
				}
				McContext.DebugOutputMessage("Warning: null object in folder sort method.");
				return 0;
			}
		} // class DefaultFolderSorter

		#endregion

		#endregion
	} // SpecPartitionNodeViewModel
}
