/*
 * Builds the view models behind a specification tree and the property grids shown for its nodes.
 * Each record-node type builds its property descriptor set once, in InitTypeDescriptor. Every
 * descriptor points at a field of this node's record inside the specification object of the
 * nearest enclosing assembly unit. SpecAssemblyUnitViewModel is tied to one specification object:
 * it refreshes its own designation, denomination, active and supported state from that object,
 * then reconciles its children against the object's grouped records. Child rebuilds are skipped
 * while SpecRoot's project tree revision is unchanged. SpecObjectsTreeControl_ViewModel holds the
 * top-level specification-object nodes, tracks the selected node and reports selection changes.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Symbols.Specification;
using McSpec.Resources;
using Pelvira.TransactionServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelviraLib;

namespace McSpec.ViewModels
{
	/// <summary>
	/// Record node for a material; its property grid holds designation, denomination, count, unit
	/// weight, position order and the visibility flag.
	/// </summary>
	public class SpecMaterial_ViewModel : SpecRecNodeViewModel
	{
		public SpecMaterial_ViewModel( SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, SpecRecord rec ) : base(parentNodeVM, parentSpec, rec)
		{
		}

		/// <summary>
		/// Builds the descriptor set only while m_TD is null. The set is assigned before the parent
		/// lookup, so with no enclosing assembly unit, or one with a null spec object ID, the set
		/// stays empty and later calls do not retry.
		/// </summary>
		protected override void InitTypeDescriptor()
		{
			if (m_TD == null)
			{
				m_TD = new SpecTreeNode_TypeDescriptor();

				SpecAssemblyUnitViewModel specUnitVM = GetParent_AssemblyUnit();
				if (specUnitVM == null || specUnitVM.SpecObjID.IsNull)
					return;

				// The object ID comes from the enclosing assembly unit, not from this node;
				// RecordID picks this node's row inside that unit's specification.
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Designation, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Designation, typeof(string)) );		//обозначение
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Denomination, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Denomination, typeof(string)) );	//наименование
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Count, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Count, typeof(uint)) );				//количество
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Weight, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_UnitWeight, typeof(double)) );			//масса
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Position, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_PosOrder, typeof(int)) );				//позиция
				// The visibility field uses its own descriptor type instead of the generic field
				// descriptor with a value type.
				m_TD.AddProperty( new SpecContent_IsRecordVisible_PropertyDescriptor( this, Strings.AddToSpecification, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_IsVisible) );
			}
		}
	}

	/// <summary>
	/// Record node for a complex; only designation, denomination and the visibility flag are
	/// exposed.
	/// </summary>
	public class SpecComplexViewModel : SpecRecNodeViewModel
	{
		public SpecComplexViewModel( SpecBaseNodeViewModel parent, McSpecification parentSpec, SpecRecord rec ) : base(parent, parentSpec, rec)
		{
		}

		protected override void InitTypeDescriptor()
		{
			if (m_TD == null)
			{
				m_TD = new SpecTreeNode_TypeDescriptor();

				SpecAssemblyUnitViewModel specUnitVM = GetParent_AssemblyUnit();
				if (specUnitVM == null || specUnitVM.SpecObjID.IsNull)
					return;

				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Designation, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Designation, typeof(string)) );		//обозначение
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Denomination, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Denomination, typeof(string)) );	//наименование
				m_TD.AddProperty( new SpecContent_IsRecordVisible_PropertyDescriptor( this, Strings.AddToSpecification, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_IsVisible) );
			}
		}
	}

	/// <summary>
	/// Record node for a kit; same fields as a material except position order.
	/// </summary>
	public class SpecKit_ViewModel : SpecRecNodeViewModel
	{
		public SpecKit_ViewModel( SpecBaseNodeViewModel parent, McSpecification parentSpec, SpecRecord rec ) : base(parent, parentSpec, rec)
		{
		}

		protected override void InitTypeDescriptor()
		{
			if (m_TD == null)
			{
				m_TD = new SpecTreeNode_TypeDescriptor();

				SpecAssemblyUnitViewModel specUnitVM = GetParent_AssemblyUnit();
				if (specUnitVM == null || specUnitVM.SpecObjID.IsNull)
					return;

				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Designation, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Designation, typeof(string)) );		//обозначение
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Denomination, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Denomination, typeof(string)) );	//наименование
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Count, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Count, typeof(uint)) );				//количество
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Weight, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_UnitWeight, typeof(double)) );			//масса
				m_TD.AddProperty( new SpecContent_IsRecordVisible_PropertyDescriptor( this, Strings.AddToSpecification, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_IsVisible) );
			}
		}
	}

	/// <summary>
	/// Record node for a product; the denomination part of its property grid depends on
	/// PartitionID.
	/// </summary>
	public class SpecProduct_ViewModel : SpecRecNodeViewModel
	{
		public SpecProduct_ViewModel( SpecBaseNodeViewModel parent, McSpecification parentSpec, SpecRecord rec ) : base(parent, parentSpec, rec)
		{
		}

		protected override void InitTypeDescriptor()
		{
			if (m_TD == null)
			{
				m_TD = new SpecTreeNode_TypeDescriptor();

				SpecAssemblyUnitViewModel specUnitVM = GetParent_AssemblyUnit();
				if (specUnitVM == null || specUnitVM.SpecObjID.IsNull)
					return;

				// Assigned only in the else branch below and not read after it.
				SpecContent_PropertyDescriptor denomination;
				// When PartitionID equals 4, three dedicated descriptors (denomination, standard
				// size, standard) replace the single generic denomination field; they take no
				// caption or field argument. Any other partition gets the generic string
				// denomination descriptor.
				if (PartitionID == 4)
				{
					SpecContent_Denomination_PropertyDescriptor specConntetDenom = new SpecContent_Denomination_PropertyDescriptor( this,
																										specUnitVM.SpecObjID, RecordID );
					m_TD.AddProperty( specConntetDenom );

					SpecContent_StandardSize_PropertyDescriptor specContStandardSize = new SpecContent_StandardSize_PropertyDescriptor( this,
																										specUnitVM.SpecObjID, RecordID );
					m_TD.AddProperty( specContStandardSize );

					SpecContent_Standard_PropertyDescriptor specContStandard = new SpecContent_Standard_PropertyDescriptor( this,
																										specUnitVM.SpecObjID, RecordID );
					m_TD.AddProperty( specContStandard );
				}
				else
				{
					denomination = new SpecContent_PropertyDescriptor( this, Strings.Denomination, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Denomination, typeof(string));	//наименование
					m_TD.AddProperty( denomination );
				}

				// The fields from here on are added in both branches, so they always follow the
				// denomination group in the grid.
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Count, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Count, typeof(uint)) );				//количество

				SpecContent_PropertyDescriptor pd = new SpecContent_PropertyDescriptor( this, Strings.Weight, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_UnitWeight, typeof(double) );			//масса
				m_TD.AddProperty( pd );

				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Position, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_PosOrder, typeof(int)) );				//позиция
				m_TD.AddProperty( new SpecContent_IsRecordVisible_PropertyDescriptor( this, Strings.AddToSpecification, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_IsVisible) );
			}
		}
	}

	/// <summary>
	/// Tree node for an assembly unit. Its own properties are read from the specification object
	/// m_SpecObjID, and its children are built from that object's specification.
	/// </summary>
	public class SpecAssemblyUnitViewModel : SpecRecNodeViewModel
	{
		/// <summary>
		/// The constructor sets this flag so the first InternalSynchronize builds children whether
		/// or not the node is expanded and whatever the revision is. Every InternalSynchronize call
		/// clears it at the end.
		/// </summary>
		private bool m_bForceChildrenSynchronization = false;

		/// <summary>
		/// SpecRoot.ProjectTreeRevision as it was at the last child rebuild; while it still matches
		/// and no rebuild is forced, the children are left untouched.
		/// </summary>
		long m_ProjectTreeRevision = -1;

		/// <summary>
		/// Refreshed only by Update_IsActive from the specification object; the IsActive setter
		/// does not write it.
		/// </summary>
		private bool m_IsActive = false;

		/// <summary>
		/// Cached result of IsSupportedInCurrentConfiguration; Calc_IsSupported reads it.
		/// </summary>
		private bool m_bIsSpecSupportedInCurrConfig = false;

		private McObjectId m_SpecObjID = McObjectId.Null;

		/// <summary>
		/// The commands are added before Synchronize runs. The force flag makes this first
		/// synchronization build the children even when the node is collapsed.
		/// </summary>
		public SpecAssemblyUnitViewModel( McObjectId specObjID, SpecBaseNodeViewModel parent, McSpecification parentSpec, SpecRecord rec ) : base(parent, parentSpec, rec)
		{
			m_SpecObjID = specObjID;

			// формирование команд в контексте сборочной единицы
			m_cmds.Add( new CmdCreateEntry( m_SpecObjID, true, false ) );
			m_cmds.Add( new CmdFormat() );
			m_cmds.Add( new CmdEditSpecification() );

			m_bForceChildrenSynchronization = true;
			Synchronize( parent, parentSpec, rec );
		}

		/// <summary>
		/// Setting true only sends eCmd_SetActive for this object, and setting false does nothing.
		/// The getter changes once a later Update_IsActive reads the new state back from the
		/// object.
		/// </summary>
		public bool IsActive
		{
			get { return m_IsActive; }
			set
			{
				if (value == true)
				{
					SpecRoot.ExecuteCommand( eSpecCommand.eCmd_SetActive, m_SpecObjID );
				}
			}
		}

		public McObjectId SpecObjID { get { return m_SpecObjID; } }

		/// <summary>
		/// Looked up again on every access; gives null when the ID is null or the object found is
		/// not an McSpecificationObject.
		/// </summary>
		public McSpecificationObject SpecObject
		{
			get
			{
				if (!m_SpecObjID.IsNull)
					return McObjectManager.GetObject( m_SpecObjID ) as McSpecificationObject;

				return null;
			}
		}

		/// <summary>
		/// Falls back to the localized assembly-unit caption when the base name is null or empty.
		/// </summary>
		override public string Name
		{
			get
			{
				string retVal = base.Name;
				if( string.IsNullOrEmpty(retVal) )
					retVal = Strings.AssemblyUnit;
				return retVal;
			}
		}

		/// <summary>
		/// A node with a null object ID always reports expanded. Otherwise the expansion state is
		/// stored in SpecRoot per object ID rather than in this instance.
		/// </summary>
		override public bool IsExpanded
		{
			get { return m_SpecObjID.IsNull || SpecRoot.IsExpanded( m_SpecObjID );  }
			set
			{
				if( !m_SpecObjID.IsNull )
					SpecRoot.Set_IsExpanded( m_SpecObjID, value);

				// Children are synchronized only on expansion, and properties are not touched
				// here; collapsing keeps the existing children.
				if (SpecRoot.IsExpanded(m_SpecObjID) == true)
					InternalSynchronize( CreatingParent as SpecBaseNodeViewModel, true, false );	//при разворачивании становится видимым форматка и полки

				NotifyPropertyChanged( () => IsExpanded );
			}
		}

		/// <summary>
		/// The base update runs first. Properties are always refreshed; children are refreshed only
		/// when expanded or when forced.
		/// </summary>
		public override void Synchronize( SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, SpecRecord rec )
		{
			base.Synchronize( parentNodeVM, parentSpec, rec );
			InternalSynchronize( parentNodeVM, IsExpanded, true );
		}

		/// <summary>
		/// Runs in two stages: first the node's own fields and commands, then child reconciliation.
		/// Each stage runs on its own flag, except that the force flag also turns on the child
		/// stage.
		/// </summary>
		private void InternalSynchronize( SpecBaseNodeViewModel parentNodeVM, bool bSynchronizeChildren, bool bSynchronizeProperties )
		{
			if (bSynchronizeProperties)
			{
				McSpecificationObject specObj = SpecObject;
				bool bUpdateName = false;

				// Both updates always run so that both fields stay current; the name is recomputed
				// once if either field changed.
				if (Update_Designation( specObj ))
					bUpdateName = true;

				if (Update_Denomination( specObj ))
				{
					if (!bUpdateName)
						bUpdateName = true;
				}

				if (bUpdateName)
					Update_Name();

				Update_IsActive( specObj );
				Update_IsSpecSupported( parentNodeVM, specObj );

				// Called after designation, denomination, active and supported state are
				// refreshed, so the properties are built from the new values.
				Update_Properties();

				// определяем, нужно ли обновить активную команду "Добавить объект под формат" - она должна быть обновлена, если появились/исчезли вычислители
				if (m_cmds != null)
				{
					// Refreshed on every property sync, so the partition subcommands follow the
					// current specification.
					CmdCreateEntry createEntryCmd = (CmdCreateEntry)m_cmds.FirstOrDefault( x => x is CmdCreateEntry );
					if (createEntryCmd != null)
						createEntryCmd.Update_PartitionsSubcommands();
				}


			}
			if (m_bForceChildrenSynchronization || bSynchronizeChildren)
			{
				// Even when the node is expanded, a rebuild needs either the force flag or a
				// changed project tree revision.
				if (m_bForceChildrenSynchronization || m_ProjectTreeRevision != SpecRoot.ProjectTreeRevision)
				{
					// Every existing child that is matched and reused is taken out of this copy;
					// whatever is left at the end is stale and is removed. Newly created children
					// are never in the copy, so they survive. A null placeholder child is also in
					// the copy, so it is dropped on the first real rebuild.
					List<ITreeViewModelEx> oldChildrenCopy = new List<ITreeViewModelEx>();
					oldChildrenCopy.AddRange( m_children );

					//Доб-ние разделов из объекта спец-ии
					McSpecificationObject specObj = SpecObject;
					if (specObj != null)
					{
						McSpecification spec = specObj.getSpecification();
						if (spec != null)
						{
							SpecType spectype;
							List<int> graphsNumbers;
							// Outer key is a graph number and inner key a partition ID;
							// graphsNumbers lists the partition IDs to show.
							Dictionary<int, Dictionary<int, List<SpecRecord>>> groupedRecords = McSpecHelper.sGetGroupedRecords( spec, out spectype, out graphsNumbers );

							//необходимо учесть Графу, только если спецификация имеет тип ОТЧЕТ или спецификация на типоряд. 
							int graph = 0;
							// For BOM and PDM the records are read from graph key -1; for every
							// other type they are read from graph key 0.
							if( spectype == SpecType.BOM || spectype == SpecType.PDM )
								graph = -1;

							// Each listed partition gets a node, even when it has no records; in
							// that case an empty list is passed.
							foreach (int partID in graphsNumbers)
							{
								List<SpecRecord> recordsOfPartition = new List<SpecRecord>();
								if (groupedRecords.ContainsKey( graph ) == true
									&& groupedRecords[graph].ContainsKey( partID ) == true )
								{
									recordsOfPartition = groupedRecords[graph][partID];
								}

								// Existing partition nodes are matched by PartitionID alone, so at
								// most the first match is reused.
								Func<ITreeViewModelEx, bool> predicate = nodeVM =>
								{
									SpecPartitionNodeViewModel partitionVM = nodeVM as SpecPartitionNodeViewModel;
									if (partitionVM != null && partitionVM.PartitionID == partID)
										return true;
									return false;
								};

								// Свойства, которые нужно заполнить для каждого раздела
								Dictionary<SpecStandartFields, List<object>> propertiesInfo = new Dictionary<SpecStandartFields, List<object>>();

								// These values go to the partition node. BOM and PDM add a
								// GraphNumber list of {-1, null}, EDM adds a SectionNumber list of
								// {0, null}, and other types pass only the partition.
								propertiesInfo.Add( SpecStandartFields.eFld_Partition, new List<object> { partID } );

								if( spectype == SpecType.BOM || spectype == SpecType.PDM )
									propertiesInfo.Add( SpecStandartFields.eFld_GraphNumber, new List<object> { -1, null } );
								else if( spectype == SpecType.EDM )                                  
									propertiesInfo.Add( SpecStandartFields.eFld_SectionNumber, new List<object> { 0, null } );

								SpecPartitionNodeViewModel partNodeVM = m_children.FirstOrDefault( predicate ) as SpecPartitionNodeViewModel;
								if (partNodeVM != null)
								{
									partNodeVM.Synchronize( this, spec, recordsOfPartition, propertiesInfo );
									oldChildrenCopy.Remove( partNodeVM );
								}
								else
								{
									SpecPartitionNodeViewModel spPartitionNodeVM = new SpecPartitionNodeViewModel( this, spec, propertiesInfo, recordsOfPartition );
									m_children.Add( spPartitionNodeVM );
								}
							}

							// Records stored under partition key -1 of the chosen graph become
							// direct record children of this unit. They are matched to existing
							// nodes by comparing GetUID with RecordID.
							if (groupedRecords.ContainsKey( graph ) == true
								&& groupedRecords[graph].ContainsKey( -1 ) == true )
							{
								foreach( SpecRecord rec in groupedRecords[graph][-1] )
								{
									int recWP_ID = rec.GetUID();
									Func<ITreeViewModelEx, bool> predicate = nodeVM =>
									{
										SpecRecNodeViewModel recNodeVM = nodeVM as SpecRecNodeViewModel;
										if (recNodeVM != null && recNodeVM.RecordID == recWP_ID)
											return true;
										return false;
									};

									SpecRecNodeViewModel recVM = m_children.FirstOrDefault( predicate ) as SpecRecNodeViewModel;
									if (recVM != null)
									{
										oldChildrenCopy.Remove( recVM );
										recVM.Synchronize( this, spec, rec );
									}
									else
									{
										// New loose records always become the plain
										// SpecRecNodeViewModel, whatever kind of record they are.
										SpecRecNodeViewModel specRecNodeViewModel = new SpecRecNodeViewModel( this, spec, rec );
										m_children.Add( specRecNodeViewModel );
									}
								}
							}

							//Создаем папку "Варианты исполнения", если граф(разделов) > 1 и тип спецификации <> Описание
							if(spectype == SpecType.BOM || spectype == SpecType.PDM )
							{
								// For BOM and PDM the folder appears when any graph key other than
								// -1 exists. For example, keys {-1, 1, 2} leave {1, 2}, so the
								// folder is created; keys {-1} alone leave none, and no folder is
								// made.
								List<int> graphs = groupedRecords.Keys.ToList();
								//без -1
								graphs.Remove( -1 );
								if (graphs.Count > 0)
								{
									Func<ITreeViewModelEx, bool> predicate = nodeVM =>
									{
										// The folder is matched by its display name, not by type.
										return nodeVM != null && string.Compare( nodeVM.Name, Strings.FolderImplementations ) == 0;
									};
		
									SpecImplementationFolder_ViewModel specImplFolder = m_children.FirstOrDefault( predicate ) as SpecImplementationFolder_ViewModel;
									if (specImplFolder != null)
									{
										specImplFolder.Synchronize( this, spec, groupedRecords );
										oldChildrenCopy.Remove( specImplFolder );
									}
									else
									{
										SpecImplementationFolder_ViewModel implFolderVM = new SpecImplementationFolder_ViewModel( this, spec, groupedRecords );
										m_children.Add( implFolderVM );
									}
								}
							}
							//Создаем папки "Доп. комплект графы ...", если тип = Описания
							else if (spectype == SpecType.EDM)
							{
								// For EDM, one folder is made for each wiring partition whose info
								// the style returns successfully, matched by
								// WiringPartitionNumber. Indexes whose lookup fails are skipped.
								SpecStyle specStyle = spec.GetStyle();
								if (specStyle != null)
								{
									for (int i = 0; i < specStyle.GetWiringPartitionsCount(); ++i)
									{
										SpecWiringPartitionInfo wiringPartInfo = new SpecWiringPartitionInfo();
										if( true == specStyle.GetWiringPartitionInfoByIndex( i, wiringPartInfo ) )
										{
											Func<ITreeViewModelEx, bool> predicate = nodeVM =>
											{
												return nodeVM != null && nodeVM is SpecWiringAdditionalPartitionsFolder_ViewModel && ((SpecWiringAdditionalPartitionsFolder_ViewModel)nodeVM).WiringPartitionNumber == wiringPartInfo.iPartNumber;
											};

											SpecWiringAdditionalPartitionsFolder_ViewModel specFolder = m_children.FirstOrDefault( predicate ) as SpecWiringAdditionalPartitionsFolder_ViewModel;
											if (specFolder != null)
											{
												specFolder.Synchronize( this, spec);
												oldChildrenCopy.Remove( specFolder );
											}
											else
											{
												SpecWiringAdditionalPartitionsFolder_ViewModel specWiringFolder = new SpecWiringAdditionalPartitionsFolder_ViewModel( this, spec, wiringPartInfo.iPartNumber);
												m_children.Add( specWiringFolder );
											}
										}
									}
								}
							}
						}
					}

					// Stale children go last, after all matching, so reused nodes are never
					// removed.
					foreach (SpecBaseNodeViewModel nodeVM in oldChildrenCopy)
					{
						m_children.Remove( nodeVM );
					}

					// Stored only after a full rebuild, so a skipped rebuild keeps the old
					// revision.
					m_ProjectTreeRevision = SpecRoot.ProjectTreeRevision;
				}
			}
			else
			{
				// When the children are not synchronized and the list is empty, a single null
				// entry is added; the next real rebuild removes it as a stale child.
				if (m_children.Count == 0)
				{
					m_children.Add( null );
				}
			}

			// Cleared on every path, including a properties-only call, so forcing applies only
			// once.
			m_bForceChildrenSynchronization = false;
		}

		/// <summary>
		/// A new FolderComparer is returned on each access and used to order this node's children.
		/// </summary>
		protected override IComparer ChildrenComparer { get { return new FolderComparer(); } }

		/// <summary>
		/// The first five properties come from the specification object itself. When the unit is
		/// nested (CreatingParent is set), the position and visibility of its record in the parent
		/// unit's specification are added too. If the parent lookup fails, only the first five
		/// remain.
		/// </summary>
		protected override void InitTypeDescriptor()
		{
			if (m_TD == null)
			{
				//свойства
				m_TD = new SpecTreeNode_TypeDescriptor();

				m_TD.AddProperty( new SpecAssemblyUnit_PropertyDescriptor( this, Strings.Designation, m_SpecObjID, SpecStandartFields.eFld_Designation, typeof( string ) ) );
				m_TD.AddProperty( new SpecAssemblyUnit_PropertyDescriptor( this, Strings.Denomination, m_SpecObjID, SpecStandartFields.eFld_Denomination, typeof( string ) ) );
				m_TD.AddProperty( new SpecAssemblyUnit_PropertyDescriptor( this, Strings.Count, m_SpecObjID, SpecStandartFields.eFld_Count, typeof( uint ) ) );
				SpecAssemblyUnit_PropertyDescriptor pd = new SpecAssemblyUnit_PropertyDescriptor( this, Strings.Format, m_SpecObjID, SpecStandartFields.eFld_Format, typeof( string ) );				//формат
				m_TD.AddProperty( pd );
				// Passes -1 in place of a record ID, whereas detail nodes pass their own RecordID.
				m_TD.AddProperty( new Spec_BindingToFormat_PropertyDescriptor( this, m_SpecObjID, -1) );

				//секция, которая выводится в контекстном окне элемента вложенной спецификации
				if (CreatingParent != null)
				{
					SpecAssemblyUnitViewModel specUnitVM = GetParent_AssemblyUnit();
					if (specUnitVM == null || specUnitVM.SpecObjID.IsNull)
						return;
					m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Position, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_PosOrder, typeof( int ) ) );				//позиция
					m_TD.AddProperty( new SpecContent_IsRecordVisible_PropertyDescriptor( this, Strings.AddToSpecification, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_IsVisible ) );
				}
			}
		}

		/// <summary>
		/// A missing object counts as unsupported. Update_IsSupported is called only when the
		/// cached value flips, and the return value reports whether it flipped.
		/// </summary>
		private bool Update_IsSpecSupported( SpecBaseNodeViewModel parentNodeVM, McSpecificationObject specObj )
		{
			bool bIsSupported = false;
			if (specObj != null)
				bIsSupported = specObj.IsSupportedInCurrentConfiguration();

			if (bIsSupported != m_bIsSpecSupportedInCurrConfig)
			{
				m_bIsSpecSupportedInCurrConfig = bIsSupported;
				Update_IsSupported( parentNodeVM );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Compares with the cached flag and raises a change notification only when the object's
		/// state differs.
		/// </summary>
		private bool Update_IsActive( McSpecificationObject specObj )
		{
			bool bIsActive = false;
			if (specObj != null)
				bIsActive = specObj.Get_IsActive();

			if (bIsActive != IsActive)
			{
				m_IsActive = bIsActive;
				NotifyPropertyChanged( () => IsActive );
				return true;
			}
			return false;
		}

		/// <summary>
		/// A missing object gives an empty designation. The value is assigned only on change, and
		/// true tells the caller to recompute Name.
		/// </summary>
		protected bool Update_Designation( McSpecificationObject specObj )
		{
			string designation = String.Empty;
			if (specObj != null)
				designation = specObj.Get_Designation();

			if (designation != Designation)
			{
				Designation = designation;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rule as Update_Designation, applied to the denomination.
		/// </summary>
		protected bool Update_Denomination( McSpecificationObject specObj )
		{
			string denomination = String.Empty;
			if (specObj != null)
				denomination = specObj.Get_Denomination();

			if (denomination != Denomination)
			{
				Denomination = denomination;
				return true;
			}
			return false;
		}

		/// <summary>
		/// An unsupported specification forces false before the base rule is consulted; otherwise
		/// the base rule decides.
		/// </summary>
		protected override bool Calc_IsSupported( SpecBaseNodeViewModel parentNode )
		{
			if (!m_bIsSpecSupportedInCurrConfig)
				return false;

			return base.Calc_IsSupported( parentNode );
		}

	}

	/// <summary>
	/// Record node for a detail. It carries a format command and exposes format and
	/// binding-to-format in addition to the usual record fields.
	/// </summary>
	public class SpecDetailViewModel : SpecRecNodeViewModel
	{
		public SpecDetailViewModel( SpecBaseNodeViewModel parent, McSpecification parentSpec, SpecRecord rec ) : base(parent, parentSpec, rec)
		{
			m_cmds.Add( new CmdFormat() );
		}

		protected override void InitTypeDescriptor()
		{
			if (m_TD == null)
			{
				m_TD = new SpecTreeNode_TypeDescriptor();

				SpecAssemblyUnitViewModel specUnitVM = GetParent_AssemblyUnit();
				if (specUnitVM == null || specUnitVM.SpecObjID.IsNull)
					return;

				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Designation, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Designation, typeof(string)) );		//обозначение

				m_TD.AddProperty( new SpecContent_Denomination_PropertyDescriptor( this,specUnitVM.SpecObjID, RecordID ) );

				m_TD.AddProperty( new SpecContent_StandardSize_PropertyDescriptor( this, specUnitVM.SpecObjID, RecordID ) );

				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Count, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Count, typeof(uint)) );				//количество
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Weight, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_UnitWeight, typeof(double)) );			//масса
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Format, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_Format, typeof(string)) );				//формат
				m_TD.AddProperty( new SpecContent_PropertyDescriptor( this, Strings.Position, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_PosOrder, typeof(int)) );				//позиция
				m_TD.AddProperty( new Spec_BindingToFormat_PropertyDescriptor( this, specUnitVM.SpecObjID, RecordID ) );
				m_TD.AddProperty( new SpecContent_IsRecordVisible_PropertyDescriptor( this, Strings.AddToSpecification, specUnitVM.SpecObjID, RecordID, SpecStandartFields.eFld_IsVisible) );
			}
		}
	}

	/// <summary>
	/// View model for the specification-object tree control: the top-level nodes plus the current
	/// selection.
	/// </summary>
	public class SpecObjectsTreeControl_ViewModel : ViewModelBase
	{
		//Типы событий
		public delegate void SelectedItemChangedHandler( object sender, MFC_SpecObjectNode_ViewModel newValue );

		//События
		public event SelectedItemChangedHandler SelectedItemChanged;

		/// <summary>
		/// Top-level nodes are created with a null parent; null entries and entries with a null
		/// spec object ID are skipped, and a null tree list leaves Items empty.
		/// </summary>
		public SpecObjectsTreeControl_ViewModel()
		{
			List<SpecObjectTreeNode> specObjectsNodes = SpecObjectTreeNode.GetSpecObjectsTree();
			if (specObjectsNodes != null)
			{
				foreach (SpecObjectTreeNode specObjectTreeNode in specObjectsNodes)
				{
					if (specObjectTreeNode != null)
					{
						if (!specObjectTreeNode.SpecObjID.IsNull)
						{
							m_items.Add( new MFC_SpecObjectNode_ViewModel( null, specObjectTreeNode ) );
						}
					}
				}
			}
		}

		/// <summary>
		/// Setting a different item raises SelectedItemChanged first, then PropertyChanged. Unlike
		/// Select_SpecObject, it does not change any node's IsSelected flag.
		/// </summary>
		public MFC_SpecObjectNode_ViewModel SelectedItem
		{
			get { return m_selectedItem; }
			set
			{
				if (m_selectedItem != value)
				{
					m_selectedItem = value;
					if (SelectedItemChanged != null)
						SelectedItemChanged( this, m_selectedItem );

					NotifyPropertyChanged( () => SelectedItem );
				}
			}
		}

		public ObservableCollection<MFC_SpecObjectNode_ViewModel> Items { get { return m_items; } }


		/// <summary>
		/// Задает выделенный объект дерева
		/// </summary>
		///<param name="specObjID">ObjectId объекта спецификации</param>
		public void Select_SpecObject( McObjectId specObjID )
		{
			// A null ID, or an ID not found in the tree, clears the selection.
			MFC_SpecObjectNode_ViewModel itemToSelect = null;
			if (!specObjID.IsNull)
				itemToSelect = FindSpecObjNodeVM( specObjID );

			// Reselecting the current item returns early with no notification.
			if (itemToSelect == m_selectedItem)
				return;

			// The old node is deselected before the new one is marked, so at most one node carries
			// IsSelected from this method. SelectedItemChanged is not raised here, only
			// PropertyChanged.
			if (m_selectedItem != null)
				m_selectedItem.IsSelected = false;

			m_selectedItem = itemToSelect;

			if (m_selectedItem != null)
				m_selectedItem.IsSelected = true;

			NotifyPropertyChanged( () => SelectedItem );
		}

		/// <summary>
		/// Ищет объект дерева спецификаций по ID объекта спецификации
		/// </summary>
		public MFC_SpecObjectNode_ViewModel FindSpecObjNodeVM( McObjectId specObjID )
		{
			// Searches depth first: each top-level node is checked, then its whole subtree through
			// its own FindSpecObjNodeVM, before the next sibling; the first match wins.
			if (specObjID.IsNull)
				return null;

			if (m_items == null)
				return null;

			foreach (MFC_SpecObjectNode_ViewModel childVM in m_items)
			{
				if (childVM != null)
				{
					if (childVM.SpecObjID == specObjID)
						return childVM;

					MFC_SpecObjectNode_ViewModel subChildVM = childVM.FindSpecObjNodeVM( specObjID );
					if (subChildVM != null)
						return subChildVM;
				}
			}

			return null;
		}

		/// <summary>
		/// Top-level nodes only; deeper nodes are reached through each node's own search.
		/// </summary>
		ObservableCollection<MFC_SpecObjectNode_ViewModel> m_items = new ObservableCollection<MFC_SpecObjectNode_ViewModel>();
		MFC_SpecObjectNode_ViewModel m_selectedItem = null;
	}
}
