using Pelvira.Symbols.Specification;
using McSpec.Resources;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Pelvira.Wpf.ViewModels;
using System.Collections;
using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.AplicationServices;

namespace McSpec.ViewModels
{
	/// <summary>
	/// Folder that groups the implementation variants of an assembly unit. Children are keyed by
	/// implementation id.
	/// </summary>
	public class SpecImplementationFolder_ViewModel : SpecBaseNodeViewModel
	{
		private long m_ProjectTreeRevision = -1;
		private McObjectId m_ParentSpecObjectID = McObjectId.Null;

		#region CTOR, Methods.

		public SpecImplementationFolder_ViewModel(SpecAssemblyUnitViewModel parentNodeVM, McSpecification parentSpec,
												 Dictionary<int, Dictionary<int, List<SpecRecord>>> implToContent) : base(parentNodeVM)
		{
			var parentNode = this.GetParent_AssemblyUnit();
			if (parentNode != null) {
				this.m_ParentSpecObjectID = parentNode.SpecObjID;
			}

			this.Synchronize(parentNodeVM, parentSpec, implToContent);
		} // SpecImplementationFolder_ViewModel

		#endregion

		#region Properties.

		public override ImageSource Image {   get { return ImageStore.Folder_ImageSource; }
											  set { NotifyPropertyChanged<ImageSource>(() => Image); } }

		// У этого узла нет имени -
		// но "TreeViewItem убегает подальше если у него пустое имя". Поэтому все-таки дадим имя:
		public override string Name { get { return Strings.FolderImplementations; } }
		
		public override bool IsExpanded
		{
			// A null filter keys this folder's state by the spec id alone, apart from the section
			// folders.
			get { return SpecRoot.IsExpanded(this.m_ParentSpecObjectID, null); } // Папке внутри AssemblyUnit фильтровать не нужно!
			set {
				SpecRoot.Set_IsExpanded(this.m_ParentSpecObjectID, null, value); // Папке внутри AssemblyUnit фильтровать не нужно!

				if (value) {
					// If the spec cannot be reached, the dictionary stays empty, and the sync
					// removes all children.
					var implementations = new Dictionary<int, Dictionary<int, List<SpecRecord>>>();
					McSpecification parentSpec = null;
					var parent = this.GetParent_AssemblyUnit();
					if (parent != null ) {
						if (!parent.SpecObjID.IsNull) {
							var asu = parent.SpecObject;
							if (asu != null) {
								parentSpec = asu.getSpecification();
							}
						}
					}
					if (parentSpec != null ) {
						SpecType sectionsUnused;
						List<int> impluids;
						implementations = McSpecHelper.sGetGroupedRecords(parentSpec, out sectionsUnused, out impluids);
					}
					// После того как isExpanded == true синхронизируем дочерние объекты:
					var nodeVM = this.CreatingParent as SpecBaseNodeViewModel;
					InternalSynchronize(nodeVM, parentSpec, implementations, true, false);
				}
				NotifyPropertyChanged<bool>(() => IsExpanded);
			}
		} // IsExpanded

		protected override IComparer ChildrenComparer { get { return new DefaultImplFolderSorter(); } }

		#region Synchronize.
		
		public void Synchronize(SpecBaseNodeViewModel parentNodeVM,  McSpecification parentSpec,
								Dictionary<int, Dictionary<int, List<SpecRecord>>> implKeyToContent)
		{
			InternalSynchronize(parentNodeVM, parentSpec, implKeyToContent, this.IsExpanded, true);
		} // Synchronize
		
		private void InternalSynchronize(SpecBaseNodeViewModel parentNodeVM,  McSpecification parentSpec,
										 Dictionary<int, Dictionary<int, List<SpecRecord>>> implKeyToContent,
										 bool bSynchronizeChildren, bool bSynchronizeProperties)
		{
			if (bSynchronizeProperties) {
				// Обновляем операционность:
				Update_IsSupported(parentNodeVM);
			}
			
			if (bSynchronizeChildren) {
				// Дочерние объекты обновляем всегда при двух случаях:
				if (this.m_ProjectTreeRevision != SpecRoot.ProjectTreeRevision) {
					// Единственное когда мы здесь - при инициализации данного спецификации или при закрытии спецификации.
					// Но если ничего не изменилось в проекте и мы вернулись по экстендеру, чтобы ничего не делаем.
					List<ITreeViewModelEx> oldChildren = new List<ITreeViewModelEx>();
					oldChildren.AddRange(this.m_children);

					if (implKeyToContent != null) {
						// Важно - разделяем реализации по их глобальному ID.
						// В отличие от всех прочих типов записей.

						foreach (var impluid in implKeyToContent.Keys) {
							// Negative keys are skipped. Key -1 is the temporary section, and only
							// non-negative ids map to implementation nodes.
							if (impluid >= 0) { // Важно! Отрицательные ключи в этом методе НЕ рассматриваем, все должно работать на глобальных ID.
								var infoForRecs = implKeyToContent[impluid];
								// Groups with no inner entries are skipped. An existing node for
								// such a group is then removed as stale.
								if (infoForRecs != null && infoForRecs.Keys.Count > 0) {
									// 1) Выясняем, является ли записи частью уже существующего дочернего узла:
									SpecImplementation_ViewModel existingChild = null;
									foreach (var child in this.m_children) {
										var vm = child as SpecImplementation_ViewModel;
										if (vm != null) {
											// Existing nodes are matched by PerformanceIndex
											// against the implementation id.
											if (vm.PerformanceIndex == impluid) {
												existingChild = vm;
												break;
											}
										}
									}

									// 2) Либо синхронизируем старый дочерний узел, либо создаем новый:
									if (existingChild != null) {
										existingChild.Synchronize(this, parentSpec, infoForRecs);
										oldChildren.Remove(existingChild);
									} else {
										this.m_children.Add(new SpecImplementation_ViewModel(this, parentSpec, impluid, infoForRecs));
									}
								}
							}
						}
					}
					// В описанном цикле выше старые элементы вовсе не удаляли. Удалим их теперь:
					// Мы не смогли их удалить в процессе цикла, потому что это вызвало бы Exception.
					// Добавлять новые значения, но не удалять старые:
					foreach (var oldChild in oldChildren) {
						this.m_children.Remove(oldChild);
					}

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
				if ( (implKeyToContent.ContainsKey(-1) && implKeyToContent.Keys.Count > 1) ||
					 (!implKeyToContent.ContainsKey(-1) && implKeyToContent.Keys.Count > 0) ) {
					// ВАЖНО: раздел -1 - временный. игнорируем.
					// Бывает и пустой результат implKeyToContent, в результате которого ставить Dummy не нужно:
					if (this.m_children.Count == 0 ) {
						this.m_children.Add(null);
					}
				} else {
					if (this.m_children.Count > 0) {
						this.m_children.Clear();
					}
				}
			}
		} // InternalSynchronize

		#endregion

		#region Tools

		public class DefaultImplFolderSorter : IComparer
		{
			public int Compare(object x, object y )
			{
				var vmX = x as SpecBaseNodeViewModel;
				var vmY = y as SpecBaseNodeViewModel;
				if (vmX != null && vmY != null ) {
					// Orders implementation nodes by name. Name must not be null. Non-node items
					// compare as equal.
					return vmX.Name.CompareTo(vmY.Name);
				}
				McContext.DebugOutputMessage("Warning: null object in implementation folder sort method.");
				return 0;
			}
		} // class DefaultImplFolderSorter

		#endregion

		#endregion

	} // SpecImplementationFolder_ViewModel
}
