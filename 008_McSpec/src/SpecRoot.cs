/*
 * Keeps spec-tree state for the project tree and runs all of its edit operations through one
 * registered command. There are three kinds of static state: expanded-node keys, cut/copy records
 * per document, and the parameters of one pending command. The public ExecuteCommand* methods
 * store a command code and its arguments in static fields, then trigger "SpecProjectAction".
 * SpecCommand, registered under that name, reads those fields, dispatches to one Cmd_* handler,
 * and then resets everything with Commands_Clear. Changing the active assembly unit raises
 * ActiveAssemblyUnit_Changed through an event manager keyed by event name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf;

namespace McSpec
{
	/// <summary>
	/// All members are static, so expanded nodes, cut/copy records and the pending command are
	/// shared across the whole session, not held per window or per caller.
	/// </summary>
	public static class SpecRoot
	{
		#region Свойства
		/// <summary>
		/// Holds the subscribers of ActiveAssemblyUnit_Changed. The event has no backing delegate
		/// field; add, remove and raise all go through this manager, keyed by
		/// EventName_ActiveAssemblyUnit_Changed.
		/// </summary>
		static McWeakEventManager m_WeakEventManager = new McWeakEventManager();
		static string EventName_ActiveAssemblyUnit_Changed = "ActiveAssemblyUnit_Changed";

		/// <summary>
		/// Событие, возникающее при изменении активного объекта спецификации
		/// </summary>
		public static event System.EventHandler ActiveAssemblyUnit_Changed
		{
			add 
			{
				// The add, remove and raise calls must all use the same event-name string, or
				// handlers would be stored under one key and raised under another.
				m_WeakEventManager.AddEventHandler(EventName_ActiveAssemblyUnit_Changed, value);
			}
			remove 
			{
				m_WeakEventManager.RemoveEventHandler(EventName_ActiveAssemblyUnit_Changed, value);
			}
		}

		/// <summary>
		/// Возбуждает событие ActiveAssemblyUnit_Changed
		/// </summary>
		public static void OnActiveAssemblyUnit_Changed(object sender)
		{
			// Always passes EventArgs.Empty, so handlers learn only the sender. Cmd_SetActive
			// passes null as the sender.
			m_WeakEventManager.HandleEvent(sender, System.EventArgs.Empty, EventName_ActiveAssemblyUnit_Changed);
		}

		/// <summary>
		/// Список спецификационных объектов, развернутых в дереве проекта
		/// </summary>
		static List<string> m_ExpandedList = new List<string>();

		public static long ProjectTreeRevision = 0;

		#endregion Свойства

        #region Методы

        #region SpecProjectTree.IsExpanded
        /// <summary>
        /// Спрашивает о том, развернут ли в дереве проекта указанный спецификационный объект
        /// </summary>
        /// <param name="specObjID">Ид объекта спецификации</param>
        /// <returns></returns>
        public static bool IsExpanded(McObjectId specObjID)
		{
			// The plain key is the object id string alone. It never matches a key stored by the
			// folder-filter overloads, because those always append "_" and the filter text.
			string key = specObjID.ToString();
			if (m_ExpandedList.Contains(key))
				return true;
			return false;
		}

		/// <summary>
		/// Спрашивает о том, развернут ли в дереве проекта указанный спецификационный объект
		/// </summary>
		/// <param name="specObjID">Ид объекта спецификации</param>
		/// <param name="folderFilter">Фильтр папки</param>
		/// <returns></returns>
		public static bool IsExpanded(McObjectId specObjID, Dictionary<SpecStandartFields, List<object>> folderFilter)
		{
			// Builds the same key as the three-argument Set_IsExpanded. Example: id "X" with
			// filter {eSectionID: [2]} gives "X_eSectionID:2". A null or empty filter gives "X_",
			// which differs from the plain key "X".
			System.Text.StringBuilder key = new System.Text.StringBuilder(specObjID.ToString());
			key.Append("_");
			key.Append(FolderFilterToKey(folderFilter));
			if (m_ExpandedList.Contains(key.ToString()))
				return true;
			return false;
		}

		/// <summary>
		/// Keeps the list free of duplicates: expanding adds the key only if absent, and collapsing
		/// removes it only if present. Calling either way twice is harmless.
		/// </summary>
		public static void Set_IsExpanded(McObjectId specObjID, bool bIsExpanded)
		{
			string key = specObjID.ToString();

			if (!bIsExpanded)
			{
				if (m_ExpandedList.Contains(key))
				{
					m_ExpandedList.Remove(key);
				}
			}
			else
			{
				if (!m_ExpandedList.Contains(key))
					m_ExpandedList.Add(key);
			}
		}

		/// <summary>
		/// Key format and duplicate rules match the two-argument overload, but the key carries the
		/// folder filter. The same object can therefore be expanded under one filter and collapsed
		/// under another.
		/// </summary>
		public static void Set_IsExpanded(McObjectId specObjID, Dictionary<SpecStandartFields, List<object>> folderFilter, bool bIsExpanded)
		{
			System.Text.StringBuilder keyBldr = new System.Text.StringBuilder(specObjID.ToString());
			keyBldr.Append("_");
			keyBldr.Append(FolderFilterToKey(folderFilter));
			string key = keyBldr.ToString();

			if (!bIsExpanded)
			{
				if (m_ExpandedList.Contains(key))
				{
					m_ExpandedList.Remove(key);
				}
			}
			else
			{
				if (!m_ExpandedList.Contains(key))
					m_ExpandedList.Add(key);
			}
		}

		/// <summary>
		/// Turns a folder filter into text. Fields are separated by a space, each is written as
		/// "Name:values", and values are joined by "_" with null written as "null". Example:
		/// {eSectionID: [2, null], eFormat: ["A4"]} gives "eSectionID:2_null eFormat:A4". A null
		/// list gives just "Name:".
		/// </summary>
		static string FolderFilterToKey(Dictionary<SpecStandartFields, List<object>> folderFilter)
		{
			System.Text.StringBuilder bldr = new System.Text.StringBuilder();
			if (folderFilter != null)
			{
				bool isFirstField = true;
				// The text follows the dictionary's enumeration order. Two filters with the same
				// content but filled in a different order could therefore produce different keys
				// and miss each other's expanded state.
				foreach (SpecStandartFields field in folderFilter.Keys)
				{
					if (!isFirstField)
						bldr.Append(" ");
					bldr.Append(field.ToString());
					bldr.Append(":");
					List<object> objects = folderFilter[field];
					if (objects != null)
					{
						// Despite its name, bSep is true only before the first value; it
						// suppresses the "_" in front of that value.
						bool bSep = true;
						foreach (object obj in objects)
						{
							if (!bSep)
								bldr.Append("_");
							if (obj == null)
							{
								bldr.Append("null");
							}
							else
							{
								bldr.Append(obj.ToString());
							}
							if (bSep)
								bSep = false;
						}
					}
					if (isFirstField)
						isFirstField = false;
				}
			}
			return bldr.ToString();
		}
		#endregion SpecProjectTree.IsExpanded

		#region GetActiveAssemblyUnit - Получить активный объект спецификации
		/// <summary>
		/// Returns null when there is no active document or the native helper cannot be created.
		/// Every caller must therefore handle a null result.
		/// </summary>
		public static McSpecificationObject GetActiveAssemblyUnit()
		{
			McDocument doc = McDocumentsManager.GetActiveDoc();
			if (doc != null)
			{
				// The helper object is created on every call and not kept, so the active object is
				// always read fresh for the current document.
				McSpecNativeCodeUtilities nUtil = McObjectManager.Create(McSpecNativeCodeUtilities.TypeID) as McSpecNativeCodeUtilities;
				if (nUtil != null)
				{
					return nUtil.GetActiveSpecObj(doc.ID);
				}
			}
			return null;
		}
		#endregion GetActiveAssemblyUnit - Получить активный объект спецификации

		#region SpecProjectTree.PasteRecordsFromProjectTree
		/// <summary>
		/// Cut/copy records are kept separately for each document id. Switching documents therefore
		/// does not mix clipboards; all accessors use the active document's id.
		/// </summary>
		static Dictionary<McObjectId, List<CutCopyRecord>> m_CutCopyRecords_Map = new Dictionary<McObjectId, List<CutCopyRecord>>();
		/// <summary>
		/// Holds the records of one pending drag-drop. It is filled by ExecuteCommand_DragDrop and
		/// emptied by Commands_Clear after the command runs.
		/// </summary>
		static List<CutCopyRecord> m_DragDropRecords = new List<CutCopyRecord>();

		/// <summary>
		/// Stores the caller's list itself, not a copy, under the active document, replacing any
		/// earlier list. With no active document the records are dropped.
		/// </summary>
		public static void Set_CutCopyRecords(List<CutCopyRecord> records)
		{
			McDocument doc = McDocumentsManager.GetActiveDoc();
			if (doc != null)
			{
				m_CutCopyRecords_Map[doc.ID] = records;
			}
		}

		/// <summary>
		/// Returns a new list filled from the stored one, so callers can change the result without
		/// touching the stored records. With no active document the result is an empty list.
		/// </summary>
		public static List<CutCopyRecord> Get_CutCopyRecords()
		{
			List<CutCopyRecord> res = new List<CutCopyRecord>();
			McDocument doc = McDocumentsManager.GetActiveDoc();
			if (doc != null)
			{
				// The first read for a document creates an empty entry, so later
				// Clear_CutCopyRecords calls for that document find a list to clear.
				if (!m_CutCopyRecords_Map.ContainsKey(doc.ID))
				{
					m_CutCopyRecords_Map[doc.ID] = new List<CutCopyRecord>();
				}
				if (m_CutCopyRecords_Map.ContainsKey(doc.ID))
				{
					res.AddRange(m_CutCopyRecords_Map[doc.ID]);
				}
			}
			return res;
		}

		/// <summary>
		/// Empties the stored list in place rather than removing the map entry. Because
		/// Set_CutCopyRecords keeps the caller's list, that caller's list is emptied as well.
		/// </summary>
		public static void Clear_CutCopyRecords()
		{
			McDocument doc = McDocumentsManager.GetActiveDoc();
			if (doc != null)
			{
				if (m_CutCopyRecords_Map.ContainsKey(doc.ID))
				{
					m_CutCopyRecords_Map[doc.ID].Clear();
				}
			}
		}
		#endregion SpecProjectTree.PasteRecordsFromProjectTree

		#region SpecProjectTree.Commands

		// Warning! Чтобы не потерять запоненную переменную, основная команда SpecProjectAction и её обработка не должна использовать McDialog, и её нельзя invoke in main thread
		static eSpecCommand m_Command = eSpecCommand.eNoCommand;
		static string m_Commands_PropertySystemName = string.Empty;
		static McObjectId m_ObjectId = McObjectId.Null;
		static string m_StringParameter = string.Empty;
		static int m_IntParameter = -1;
		static SpecStandartFields m_SpecField = SpecStandartFields.eDenomination;
		static object m_Object = null;
		static Dictionary<SpecStandartFields, object> m_FieldsToSet = new Dictionary<SpecStandartFields, object>();
		static bool m_BoolParameter = false;

		/// <summary>
		/// Every ExecuteCommand* method follows the same order: set m_Command and only the fields
		/// its handler reads, then trigger the command. Fields it does not set keep whatever
		/// Commands_Clear last reset them to.
		/// </summary>
		public static void ExecuteCommand_Create(McObjectId SpecObjID, Dictionary<SpecStandartFields, object> fieldsToSet)
		{
			m_Command = eSpecCommand.eCmd_Create;
			m_ObjectId = SpecObjID;
			// The dictionary is kept by reference. Cmd_Create writes eSectionID into it, and
			// Commands_Clear later empties it, so the caller's dictionary is changed and ends up
			// empty after the command.
			m_FieldsToSet = fieldsToSet;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		/// <summary>
		/// A negative recID makes Cmd_Delete delete the whole specification object instead of a
		/// single record.
		/// </summary>
		public static void ExecuteCommand_Delete(McObjectId SpecObjID, int recID)
		{
			m_Command = eSpecCommand.eCmd_Delete;
			m_ObjectId = SpecObjID;
			m_IntParameter = recID;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		public static void ExecuteCommand_SetSpecData(McObjectId specObjID, int recID, SpecStandartFields field, object dataToSet)
		{
			m_Command = eSpecCommand.eCmd_SetSpecData;
			m_ObjectId = specObjID;
			m_IntParameter = recID;
			m_SpecField = field;
			m_Object = dataToSet;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		public static void ExecuteCommand_SetAssemblyUnitData(McObjectId specObjID, SpecStandartFields field, object dataToSet)
		{
			m_Command = eSpecCommand.eCmd_SetAssemblyUnitData;
			m_ObjectId = specObjID;
			m_SpecField = field;
			m_Object = dataToSet;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		public static void ExecuteCommand_SetDetailData(McObjectId prjNodeID, SpecStandartFields field, object dataToSet)
		{
			m_Command = eSpecCommand.eCmd_SetDetailData;
			m_ObjectId = prjNodeID;
			m_SpecField = field;
			m_Object = dataToSet;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		/// <summary>
		/// Used for commands that take no object. m_ObjectId stays McObjectId.Null from the last
		/// clear, so handlers such as Cmd_Create then fall back to the active assembly unit.
		/// </summary>
		public static void ExecuteCommand(eSpecCommand cmd)
		{
			m_Command = cmd;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		/// <summary>
		/// m_IntParameter stays -1 here. CreateFormat, BindFormat and UnbindFormat therefore act on
		/// the object's own format, not on a record's format, when triggered through this overload.
		/// </summary>
		public static void ExecuteCommand(eSpecCommand cmd, McObjectId id)
		{
			m_Command = cmd;
			m_ObjectId = id;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		public static void ExecuteCommand(eSpecCommand cmd, McObjectId id, int intParameter)
		{
			m_Command = cmd;
			m_ObjectId = id;
			m_IntParameter = intParameter;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		public static void ExecuteCommand_Paste(McObjectId receiverSO_ID, Dictionary<SpecStandartFields, object> desiredFieldsValues)
		{
			m_Command = eSpecCommand.eCmd_Paste;
			m_ObjectId = receiverSO_ID;
			m_FieldsToSet = desiredFieldsValues;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		public static void ExecuteCommand_DragDrop(McObjectId receiverSO_ID, Dictionary<SpecStandartFields, object> desiredFieldsValues, List<CutCopyRecord> records)
		{
			// Drag-drop reuses the paste command. The only difference is m_BoolParameter set to
			// true, which makes Cmd_Paste read m_DragDropRecords instead of the active document's
			// cut/copy list.
			m_Command = eSpecCommand.eCmd_Paste;
			m_ObjectId = receiverSO_ID;
			m_FieldsToSet = desiredFieldsValues;
			m_DragDropRecords.Clear();
			if (records != null)
			{
				m_DragDropRecords.AddRange(records);
			}
			m_BoolParameter = true;
			McContext.ExecuteCommand("SpecProjectAction", true);
		}

		/// <summary>
		/// Restores every command field to its default after each SpecCommand run. As a result, no
		/// argument carries over into the next command unless it is set again.
		/// </summary>
		static void Commands_Clear()
		{
			m_Command = eSpecCommand.eNoCommand;
			m_Commands_PropertySystemName = string.Empty;
			m_ObjectId = McObjectId.Null;
			m_IntParameter = -1;
			m_StringParameter = string.Empty;
			m_SpecField = SpecStandartFields.eDenomination;
			m_Object = null;
			m_DragDropRecords.Clear();
			m_BoolParameter = false;
			// Clears the dictionary object that the last Create, Paste or DragDrop call passed in.
			// It does not replace it with a new one.
			if (m_FieldsToSet != null)
				m_FieldsToSet.Clear();
		}

		/// <summary>
		/// This is the handler for the "SpecProjectAction" name that every ExecuteCommand* method
		/// triggers. It reads the static fields those methods set.
		/// </summary>
		[CommandMethod("SpecProjectAction", CommandFlags.Session)]
		public static void SpecCommand()
		{
			if (m_Command == eSpecCommand.eCmd_Create)
			{
				Cmd_Create();
			}
			else if (m_Command == eSpecCommand.eCmdEditSpec)
			{
				EditSpec();
			}
			else if (m_Command == eSpecCommand.eCmdCreateFormat)
			{
				CreateFormat();
			}
			else if (m_Command == eSpecCommand.eCmdBindFormat)
			{
				BindFormat();
			}
			else if (m_Command == eSpecCommand.eCmdUnbindFormat)
			{
				UnbindFormat();
			}
			else if (m_Command == eSpecCommand.eCmd_Delete)
			{
				Cmd_Delete();
			}
			else if (m_Command == eSpecCommand.eCmd_EditImplementation)
			{
				Cmd_EditImplementation();
			}
			else if (m_Command == eSpecCommand.eCmd_CreatePosition)
			{
				Cmd_CreatePosition();
			}
			else if (m_Command == eSpecCommand.eCmd_SetActive)
			{
				Cmd_SetActive();
			}
			else if (m_Command == eSpecCommand.eCmd_SetSpecData)
			{
				Cmd_SetSpecData();
			}
			else if (m_Command == eSpecCommand.eCmd_Paste)
			{
				Cmd_Paste();
			}
			else if (m_Command == eSpecCommand.eCmd_SetAssemblyUnitData)
			{
				Cmd_SetAssemblyUnitData();
			}
			else if (m_Command == eSpecCommand.eCmd_Create_EmptyHeadAU)
			{
				Cmd_CreateEmptyHeadAU();
			}
			else if (m_Command == eSpecCommand.eCmd_SetDetailData)
			{
				Cmd_SetDetailData();
			}
			else if (m_Command == eSpecCommand.eCmd_EditLeader)
			{
				Cmd_EditLeader();
			}
			else if (m_Command == eSpecCommand.eNoCommand)
			{
			}
			else
			{
				// An unknown command code is only logged; nothing is changed in the document.
				McContext.DebugOutputMessage("Error: incorrect CurrentCommmand value \"" + Enum.GetName(typeof(eSpecCommand), m_Command) + "\".");
			}

			// Runs after every branch, including eNoCommand and unknown codes, so the fields are
			// reset even when a handler returned early.
			Commands_Clear();
		}

		/// <summary>
		/// Deactivates the current active unit first. It then activates the object named by
		/// m_ObjectId, if any.
		/// </summary>
		static void Cmd_SetActive()
		{
			McSpecificationObject actUnit = GetActiveAssemblyUnit();
			if (actUnit != null)
			{
				actUnit.Set_IsActive(false);
			}

			// With a null id the call only deactivates the current unit and raises no event.
			if (!m_ObjectId.IsNull)
			{
				McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
				if (specObj != null)
				{
					specObj.Set_IsActive(true);
				}
				// The event is raised whenever the id is non-null, even if the id does not resolve
				// to a specification object.
				OnActiveAssemblyUnit_Changed(null);
			}
		}

		static void Cmd_CreateEmptyHeadAU()
		{
			McSpecHelper.CreateSpecObj();
		}

		/// <summary>
		/// Adds one record to a specification: the object named by m_ObjectId, or the active
		/// assembly unit when that id is null. The section comes from a dialog or, in silent mode,
		/// from a preselected partition. It then writes m_FieldsToSet followed by fields chosen by
		/// partition id. Fields that fail to set are logged but do not undo the record.
		/// </summary>
		static void Cmd_Create()
		{
			McSpecificationObject specObj = null;
			if (!m_ObjectId.IsNull)
			{
				specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			}
			else
			{
				specObj = GetActiveAssemblyUnit();
			}
			if (specObj == null)
				return;

			// Warning! При выполнениии макроса автоматического заполнения спецификации может случиться, что
			// не совпадает видимость в 2d и видимость в 3d, т.е. спецификационному объекту не соответствует активная
			// орфографическая конфигурация и команда не будет выполнена никогда. Поэтому в таком случае необходимо
			// выводить сообщение, что это невозможно.
			if (!specObj.IsSupportedInCurrentConfiguration())
			{
				McContext.ShowNotification(McSpec.Resources.Strings.Warning_SpecIsNotSupported);
				McContext.PopupNotification(McSpec.Resources.Strings.Warning_SpecIsNotSupported);
				return;
			}

			McSpecification spec = specObj.getSpecification();
			if (spec == null)
				return;
			Pelvira.Symbols.Specification.SpecStyle style = spec.GetStyle();
			if (style == null)
				return;
			if (m_FieldsToSet == null)
				return;

			// Maps each partition id of the style to its name to feed the dialog. Duplicate ids
			// from GetPartitionId would make Add throw.
			Dictionary<int, string> sectionIDs_Map = new Dictionary<int, string>();
			{
				int count = style.GetPartitionCount();
				for (int i = 0; i < count; i++)
				{
					int id = style.GetPartitionId(i);
					sectionIDs_Map.Add(id, style.GetPartitionName(id));
				}
			}

            McSpec.ViewModels.CreateEntryWindow_ViewModel myModel = new McSpec.ViewModels.CreateEntryWindow_ViewModel(sectionIDs_Map);
			// A section preset in m_FieldsToSet is used only when it is a boxed int of 0 or more.
			// Any other type, or a negative value, leaves the dialog's default selection.
			int PartitionIDToSelect = -1;
			if (m_FieldsToSet.ContainsKey(SpecStandartFields.eSectionID))
			{
				object sectionObject = m_FieldsToSet[SpecStandartFields.eSectionID];
				if (sectionObject is int)
					PartitionIDToSelect = (int)sectionObject;
			}
			if (PartitionIDToSelect >= 0)
			{
				myModel.ChangeSelectedPartition(PartitionIDToSelect);
			}

			// Если задан параметр обработки заметки сквозной нумерации, то разделы заполняется без
			// вызова диалога.
			bool silentEntryCreation = McParamManager.GetBoolParam(Constants.SPEC_PARAMETER_SILENT_ENTRY_CREATION);
			object dlgResult = null;
			// Silent creation skips the dialog only when a partition is already selected. It then
			// forces Count to 1 and treats the result as confirmed; otherwise the dialog is shown.
			if (silentEntryCreation && myModel.SelectedPartition != null)
			{
				myModel.Count = 1;
				dlgResult = true;
			}
			else
			{
				// Suggestions are taken from every existing record's designation and denomination
				// text. Empty values are skipped, but repeated values are kept.
				List<McSpec.ViewModels.AutoCompleteItem_ViewModel> autoComplete_Designation = new List<McSpec.ViewModels.AutoCompleteItem_ViewModel>();
				List<McSpec.ViewModels.AutoCompleteItem_ViewModel> autoComplete_Denomination = new List<McSpec.ViewModels.AutoCompleteItem_ViewModel>();
				List<SpecRecord> recs = spec.GetAllRecords();
				if (recs != null)
				{
					foreach (SpecRecord rec in recs)
					{
						object objDes = rec.GetFieldCont((int)SpecStandartFields.eDesignation);
						if (objDes != null)
						{
							string strDes = objDes.ToString();
							if (!string.IsNullOrEmpty(strDes))
								autoComplete_Designation.Add(new McSpec.ViewModels.AutoCompleteItem_ViewModel(strDes));
						}
						object objDen = rec.GetFieldCont((int)SpecStandartFields.eDenomination);
						if (objDen != null)
						{
							string strDen = objDen.ToString();
							if (!string.IsNullOrEmpty(strDen))
								autoComplete_Denomination.Add(new McSpec.ViewModels.AutoCompleteItem_ViewModel(strDen));
						}
					}
				}
				myModel.AutoComplete_Designation = autoComplete_Designation;
				myModel.AutoComplete_Denomination = autoComplete_Denomination;
				// ShowDialog returns a nullable bool, boxed here into dlgResult. The check below
				// therefore needs both a non-null result and true.
				System.Windows.Window sheetParam_Window = new CreateEntryWindow(McContext.MainWindow().Handle, myModel);
				dlgResult = sheetParam_Window.ShowDialog();
			}

			// Nothing is created if the dialog is cancelled or closed, or if no partition is
			// selected.
			if (dlgResult != null && (bool)dlgResult && myModel.SelectedPartition != null)
			{
				specObj.TryModify();
				// A negative id means no record was made, and the command stops there.
				int recordID = spec.CreateRecord(-1);
				if (recordID < 0)
					return;
				SpecRecord rec = spec.GetRecordRef(recordID);
				if (rec == null)
					return;
				int partitionID = myModel.SelectedPartition.PartitionID;
				// The chosen partition overrides any preset eSectionID before all preset fields
				// are written to the record.
				m_FieldsToSet[SpecStandartFields.eSectionID] = partitionID;
				List<SpecStandartFields> notSetFields = new List<SpecStandartFields>();
				// Preset fields are written first. The partition-specific SetRecordData calls
				// below run afterwards, so they overwrite preset values for the same fields.
				foreach (SpecStandartFields field in m_FieldsToSet.Keys)
				{
					if (!rec.SetFieldCont((int)field, m_FieldsToSet[field]))
						notSetFields.Add(field);
				}

				if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eGroup, recordID))
					notSetFields.Add(SpecStandartFields.eGroup);
				// Partition ids choose which dialog fields are stored. Ids 0, 1, 3, 6 and 7 and
				// the fallback store designation; 3 to 7 store the count. Every branch stores -1
				// as eOrder.
				if (partitionID == 0)
				{
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDesignation, myModel.Designation))
						notSetFields.Add(SpecStandartFields.eDesignation);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDenomination, myModel.Denomination))
						notSetFields.Add(SpecStandartFields.eDenomination);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eFormat, myModel.Format))
						notSetFields.Add(SpecStandartFields.eFormat);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eOrder, -1))
						notSetFields.Add(SpecStandartFields.eOrder);
				}
				else if (1 == partitionID)
				{
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDesignation, myModel.Designation))
						notSetFields.Add(SpecStandartFields.eDesignation);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDenomination, myModel.Denomination))
						notSetFields.Add(SpecStandartFields.eDenomination);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eOrder, -1))
						notSetFields.Add(SpecStandartFields.eOrder);
				}
				else if (2 == partitionID)
				{
					// For partition 2 the record gets a linked child specification object, added
					// to the document. It points back to this object and to the new record id, and
					// it takes the dialog's format, designation, denomination and count.
					McSpecificationObject newSpecObj = McObjectManager.Create(McSpecificationObject.TypeID) as McSpecificationObject;
					if (newSpecObj != null)
					{
						McObjectManager.Add2Document(newSpecObj.DbObject);
						newSpecObj.Set_ParentSpecObject(specObj.ID);
						newSpecObj.Set_RecordID_InParentSpec(recordID);
						newSpecObj.Set_FormatID(myModel.FormatID, false);
						newSpecObj.Set_Designation(myModel.Designation, true, true);
						newSpecObj.Set_Denomination(myModel.Denomination, true, true);
						newSpecObj.Set_Format(myModel.Format, true, true);
						newSpecObj.Set_Count(myModel.Count, true);
					}
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eOrder, -1))
						notSetFields.Add(SpecStandartFields.eOrder);
				}
				else if (3 == partitionID)
				{
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDesignation, myModel.Designation))
						notSetFields.Add(SpecStandartFields.eDesignation);
					// The standard size is appended between '$' signs. Example: denomination
					// "Bolt" with size "M8" gives "Bolt $M8$". An empty denomination gives "
					// $M8$", which Trim turns into "$M8$".
					System.Text.StringBuilder bldr = new System.Text.StringBuilder(myModel.Denomination);
					string stdSize = myModel.StandardSize;
					if (stdSize != null && stdSize.Length > 0)
					{
						bldr.Append(" ");
						bldr.Append('$');
						bldr.Append(stdSize);
						bldr.Append('$');
					}
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDenomination, bldr.ToString().Trim()))
						notSetFields.Add(SpecStandartFields.eDenomination);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eFormat, myModel.Format))
						notSetFields.Add(SpecStandartFields.eFormat);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eCount, myModel.Count))
						notSetFields.Add(SpecStandartFields.eCount);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eOrder, -1))
						notSetFields.Add(SpecStandartFields.eOrder);
					// A format chosen in the dialog is bound to the record only when its id is not
					// null, and the record's format is then refreshed.
					if (!myModel.FormatID.IsNull)
					{
						specObj.Set_RecFormatID(recordID, myModel.FormatID, false);
						specObj.UpdateFormat(recordID);
					}
				}
				else if (4 == partitionID || 5 == partitionID)
				{
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDenomination, myModel.Denomination))
						notSetFields.Add(SpecStandartFields.eDenomination);
					// формируем денотацию с учетом типоразмера
					System.Text.StringBuilder bldr = new System.Text.StringBuilder(myModel.Denomination);
					string stdSize = myModel.StandardSize;
					if (stdSize != null && stdSize.Length > 0)
					{
						bldr.Append(" ");
						bldr.Append('$');
						bldr.Append(stdSize);
						bldr.Append('$');
					}
					// After the size, the standard text is appended. Example: "Washer", size "8",
					// standard "S" gives "Washer $8$ S".
					string stdBody = myModel.Standard;
					if (stdBody != null && stdBody.Length > 0)
					{
						bldr.Append(" ");
						bldr.Append(stdBody);
					}
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDenomination, bldr.ToString().Trim()))
						notSetFields.Add(SpecStandartFields.eDenomination);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eCount, myModel.Count))
						notSetFields.Add(SpecStandartFields.eCount);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eOrder, -1))
						notSetFields.Add(SpecStandartFields.eOrder);
				}
				else if (6 == partitionID || 7 == partitionID)
				{
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDesignation, myModel.Designation))
						notSetFields.Add(SpecStandartFields.eDesignation);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDenomination, myModel.Denomination))
						notSetFields.Add(SpecStandartFields.eDenomination);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eCount, myModel.Count))
						notSetFields.Add(SpecStandartFields.eCount);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eOrder, -1))
						notSetFields.Add(SpecStandartFields.eOrder);
				}
				else 
				{
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDesignation, myModel.Designation))
						notSetFields.Add(SpecStandartFields.eDesignation);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eDenomination, myModel.Denomination))
						notSetFields.Add(SpecStandartFields.eDenomination);
					if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eOrder, -1))
						notSetFields.Add(SpecStandartFields.eOrder);
				}
				if (!spec.SetRecordData(recordID, (int)SpecStandartFields.eGroup, recordID))
					notSetFields.Add(SpecStandartFields.eGroup);
				// Failed fields are written to the debug output only; the record stays with
				// whatever values were set.
				if (notSetFields.Count > 0)
				{
					System.Text.StringBuilder bldr = new System.Text.StringBuilder("Warning! Cant set fields: ");
					foreach (SpecStandartFields field in notSetFields)
						bldr.Append(field.ToString());
					McContext.DebugOutputMessage(bldr.ToString());
				}
			}
		}

		/// <summary>
		/// A negative m_IntParameter deletes the whole specification object. A record id of 0 or
		/// more removes that record, adjusts its leaders, and deletes any child specification
		/// object linked to it.
		/// </summary>
		static void Cmd_Delete()
		{
			if (m_ObjectId.IsNull)
				return;

			McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			if (specObj == null)
				return;
			specObj.TryModify();

			int iRecID = m_IntParameter;
			if (iRecID < 0)
			{
				specObj.Delete(true);
			}
			else
			{
				McSpecification spec = specObj.getSpecification();
				if (spec != null)
				{
					// Leader and child clean-up runs only when RemoveRecord reports success.
					if (spec.RemoveRecord(iRecID))
					{
						// Контроль "осиротевших" выносок
						List<SpecLeaderInfo> recLeaders = McSpecHelper.GetRecLeaders(spec, iRecID);
						foreach (SpecLeaderInfo leaderInfo in recLeaders)
						{
							// Drops from each leader only the items that point at the removed
							// record. Items for other records stay.
							leaderInfo.items.RemoveAll(x => x.iRecordId == iRecID);
							McSpecLeader leader = McObjectManager.GetObject(leaderInfo.idLeader) as McSpecLeader;
							if (leader != null)
							{
								// A leader that still has items is written back and refreshed. If
								// the object it points at was linked to the removed record, that
								// link is cut both in the specification and on the leader.
								if (leaderInfo.items.Count > 0)
								{
									spec.SetLeader(leaderInfo);
									leader.UpdateSpecification(spec, false);

									McObjectId idLeadedObj = leader.ObjectLink();
									if (!idLeadedObj.IsNull)
									{
										SpecObjectInfo objLinkInfo = spec.GetObjectLink(idLeadedObj);
										if (objLinkInfo != null)
										{
											if (objLinkInfo.iRecordId == iRecID)
											{
												spec.RemoveObjectLink(idLeadedObj);
												leader.SetObjectLink(McObjectId.Null, new McGeomParam());
											}
										}
									}
								}
								else
								{
									// A leader with no items left is removed from the
									// specification together with its object link, then taken out
									// of the document.
									spec.RemoveLeader(leaderInfo.idLeader);

									McObjectId idLeadedObj = leader.ObjectLink();
									if (!idLeadedObj.IsNull)
									{
										spec.RemoveObjectLink(idLeadedObj);
									}

									McObjectManager.RemoveFromDocument(leader);
								}
							}
						}

						// The child specification object created for a partition-2 record is found
						// by parent id and record id, and deleted with the record.
						McSpecificationObject childSpecObj = McSpecHelper.FindChildSpecObj(specObj.ID, iRecID);
						if (childSpecObj != null)
						{
							childSpecObj.Delete(true);
						}
					}
				}
			}

			// Runs after both the whole-object and the single-record path. It is skipped only when
			// the id is null or does not resolve to a specification object.
			McSpecHelper.CheckActiveSpecificationObject();
		}

		#region SpecProjectTree.SetData
		/// <summary>
		/// Writes one field of one record, with the record id in m_IntParameter, the field in
		/// m_SpecField and the value in m_Object. The SetRecordData result is not checked.
		/// </summary>
		static void Cmd_SetSpecData()
		{
			if (!m_ObjectId.IsNull)
			{
				McSpecificationObject specObj = m_ObjectId.GetObject() as McSpecificationObject;
				if (specObj != null)
				{
					specObj.TryModify();
					McSpecification spec = specObj.getSpecification();
					if (spec != null)
					{
						spec.SetRecordData(m_IntParameter, (int)m_SpecField, m_Object);
						// Changing a position number also refreshes every leader of the record and
						// redraws it, so leaders show the new number.
						if (m_SpecField == SpecStandartFields.ePosition)
						{
							List<SpecLeaderInfo> leaders = McSpecHelper.GetRecLeaders(spec, m_IntParameter);
							if (leaders != null)
							{
								foreach (SpecLeaderInfo leaderInfo in leaders)
								{
									if (!leaderInfo.idLeader.IsNull)
									{
										McSpecLeader leader = leaderInfo.idLeader.GetObject() as McSpecLeader;
										if (leader != null)
										{
											spec.UpdateLeaderInfo(leaderInfo.idLeader);
											leader.UpdateSpecification(spec, false);
											leader.DbEntity.Update();
										}
									}
								}
							}
						}
						// The record's format is refreshed after any field change, not only after
						// a position change.
						specObj.UpdateFormat(m_IntParameter);
					}
				}
			}
		}

		static void Cmd_SetDetailData()
		{

		}

		/// <summary>
		/// Sets one field on the specification object itself. Only denomination, designation,
		/// count, weight and format are handled; other fields are ignored.
		/// </summary>
		static void Cmd_SetAssemblyUnitData()
		{
			if (!m_ObjectId.IsNull)
			{
				McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
				if (specObj != null)
				{
					if (SpecStandartFields.eDenomination == m_SpecField)
					{
						string denomination = string.Empty;
						if (m_Object != null) denomination = m_Object.ToString();
						specObj.Set_Denomination(denomination, true, true);
					}
					else if (SpecStandartFields.eDesignation == m_SpecField)
					{
						string designation = string.Empty;
						if (m_Object != null) designation = m_Object.ToString();
						specObj.Set_Designation(designation, true, true);
					}
					else if (SpecStandartFields.eCount == m_SpecField)
					{
						// Count is taken only from a boxed int. A long, a string or null gives 0.
						int count = 0;
						if (m_Object is int) count = (int)m_Object;
						specObj.Set_Count(count, true);
					}
					else if (SpecStandartFields.eWeight == m_SpecField)
					{
						double weight = 0.0;
						// Weight is taken only from a boxed double. A float, an int or null gives
						// 0.0.
						if (m_Object is double) weight = (double)m_Object;
						specObj.Set_Weight(weight, true);
					}
					else if (SpecStandartFields.eFormat == m_SpecField)
					{
						string format = string.Empty;
						// Unlike denomination and designation, which use ToString, format is taken
						// only from a string value. Anything else gives an empty string.
						if (m_Object is string) format = (string)m_Object;
						specObj.Set_Format(format, true, true);
					}
				}
			}
		}
		#endregion SpecProjectTree.SetData

		/// <summary>
		/// Opens the object's specification editor. A null or unresolved id does nothing.
		/// </summary>
		static void EditSpec()
		{
			if (m_ObjectId.IsNull)
				return;
			McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			if (specObj == null)
				return;
			specObj.EditSpecification();
		}

		/// <summary>
		/// Goes from a leader to the specification object it belongs to, then opens that object's
		/// editor focused on the leader.
		/// </summary>
		static void Cmd_EditLeader()
		{
			if (m_ObjectId.IsNull)
				return;
			McSpecLeader leader = m_ObjectId.GetObject() as McSpecLeader;
			if (leader == null)
				return;

			McObjectId idSpecObj = leader.GetSpecObjectID();
			if (idSpecObj.IsNull)
				return;
			McSpecificationObject specObj = idSpecObj.GetObject() as McSpecificationObject;
			if (specObj == null)
				return;

			specObj.Edit(leader.ID, false);
		}

		/// <summary>
		/// Needs both an object id and a record id of 0 or more. It then creates a leader for that
		/// record.
		/// </summary>
		static void Cmd_CreatePosition()
		{
			if (m_ObjectId.IsNull || m_IntParameter < 0)
				return;

			McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			if (specObj == null) return;

			specObj.TryModify();
			specObj.CreateLeader(m_IntParameter);
		}

		/// <summary>
		/// Creates a new format with First, Autonum and Start set, and asks the user to place it.
		/// Only when placement returns S_OK is the format bound and the links updated.
		/// </summary>
		static void CreateFormat()
		{
			if (m_ObjectId.IsNull)
				return;
			McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			if (specObj == null)
				return;

			McFormat format = McObjectManager.Create(McFormat.TypeID) as McFormat;
			if (format != null)
			{
				format.First = true;
				format.Autonum = true;
				format.Start = true;
				if (format.PlaceObject(McEntity.PlaceFlags.eInvertNeeded) == MC.S_OK)
				{
					// A negative m_IntParameter binds the format to the whole object; otherwise it
					// binds to that record.
					if (m_IntParameter < 0)
					{
						specObj.Set_FormatID(format.ID, false);
					}
					else
					{
						specObj.Set_RecFormatID(m_IntParameter, format.ID, false);
					}
					// UpdateFormat receives m_IntParameter unchanged, so it is -1 for the whole
					// object.
					specObj.UpdateFormat(m_IntParameter);
					specObj.UpdateLinks(true);
				}
			}
		}

		/// <summary>
		/// Lets the user pick a format sheet and binds the first sheet of its chain to the object,
		/// or to record m_IntParameter. The selection prompt appears before the specification
		/// object is checked.
		/// </summary>
		static void BindFormat()
		{
			if (m_ObjectId.IsNull)
				return;

			McObjectId idFormat = McObjectManager.SelectObject(McSpec.Resources.Strings.SelectFormat);
			if (idFormat.IsNull)
				return;
			McFormat format = idFormat.GetObject() as McFormat;
			if (format == null)
				return;

			McFormat firstFormat = null;
			// Walks back through previous sheets to the first one. Example: picking sheet 3 of
			// 1-2-3 gives prev 2, then 1, then null, so sheet 1 is bound. A sheet with no previous
			// sheet is bound itself.
			McFormat nextFormat = format.GetPrevSheet(true);
			if (nextFormat != null)
			{
				do
				{
					firstFormat = nextFormat;
					nextFormat = nextFormat.GetPrevSheet(true);
				} while (nextFormat != null);
			}
			else
			{
				firstFormat = format;
			}

			if (firstFormat == null)
				return;
			if (McSpecHelper.GetSpecObjectsAttachedToFormat(firstFormat).Count > 0) // Отказываемся привязывать формат, если к нему кто-то уже привязан
				return;

			McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			if (specObj == null)
				return;

			if (m_IntParameter < 0)
			{
				specObj.Set_FormatID(firstFormat.ID, true);
			}
			else
			{
				specObj.Set_RecFormatID(m_IntParameter, firstFormat.ID, true);
			}
		}

		/// <summary>
		/// Sets the bound format to McObjectId.Null, for the whole object when m_IntParameter is
		/// negative, otherwise for that record.
		/// </summary>
		static void UnbindFormat()
		{
			if (m_ObjectId.IsNull)
				return;

			McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			if (specObj == null)
				return;

			if (m_IntParameter < 0)
			{
				specObj.Set_FormatID(McObjectId.Null, true);
			}
			else
			{
				specObj.Set_RecFormatID(m_IntParameter, McObjectId.Null, true);
			}
		}

		/// <summary>
		/// Needs a specification object and a record id of 0 or more. It marks the object for
		/// modification and opens a modal dialog for that record's implementation.
		/// </summary>
		static void Cmd_EditImplementation()
		{
			if (m_ObjectId.IsNull)
				return;
			if (m_IntParameter < 0)
				return;
			McSpecificationObject specObj = McObjectManager.GetObject(m_ObjectId) as McSpecificationObject;
			if (specObj == null)
				return;
			specObj.TryModify();

			McSpecification spec = specObj.getSpecification();
			if (spec == null)
				return;

			McSpec.ViewModels.ImplementationDialog_ViewModel model = new McSpec.ViewModels.ImplementationDialog_ViewModel(spec, m_IntParameter);
			System.Windows.Window implementationWindow = new ImplementationWindow(McContext.MainWindow().Handle, model);
			implementationWindow.ShowDialog();
		}

		/// <summary>
		/// Pastes records into the target specification: from the active document's cut/copy list
		/// for a paste, or from m_DragDropRecords for a drag-drop. Copied records are duplicated
		/// and cut records are moved; in both cases m_FieldsToSet is laid over the new record.
		/// </summary>
		static void Cmd_Paste()
		{
			if (m_FieldsToSet == null)
				return;

			if (m_ObjectId.IsNull)
				return;
			McSpecificationObject specObj = m_ObjectId.GetObject() as McSpecificationObject;
			if (specObj == null)
				return;
			McSpecification spec = specObj.getSpecification();
			if (spec == null)
				return;

			// m_BoolParameter is true only when ExecuteCommand_DragDrop started the command.
			List<CutCopyRecord> records = null;
			if (!m_BoolParameter) // -> Paste
				records = Get_CutCopyRecords();
			else 
				records = m_DragDropRecords;
			if (records == null)
				return;
			if (records.Count == 0)
				return;

			specObj.TryModify();
			// Maps source object id to old record id to new record id for cut records. It is used
			// after the loop to move leaders.
			Dictionary<McObjectId, Dictionary<int, int>> old2new_RecIDs = new Dictionary<McObjectId, Dictionary<int, int>>();
			McSpecificationObject sourceSpecObj = null;
			McSpecification sourceSpec = null;
			foreach (CutCopyRecord record in records)
			{
				if (record != null)
				{
					if (!record.SourceSpecObjID.IsNull &&
						record.RecordID >= 0)
					{
						// The source specification is reloaded only when the source object id
						// differs from the previous record's. Records from one source are
						// therefore handled with a single lookup.
						bool isSourceChanged = false;
						if (sourceSpecObj != null)
						{
							if (sourceSpecObj.ID != record.SourceSpecObjID)
							{
								isSourceChanged = true;
							}
						}
						else
						{
							isSourceChanged = true;
						}
						if (isSourceChanged)
						{
							sourceSpec = null;
							sourceSpecObj = record.SourceSpecObjID.GetObject() as McSpecificationObject;
							if (sourceSpecObj != null)
							{
								sourceSpecObj.TryModify();
								sourceSpec = sourceSpecObj.getSpecification();
							}
						}
						// Records whose source object or specification cannot be loaded are
						// skipped without notice.
						if (sourceSpecObj != null && sourceSpec != null)
						{
                            // Проверки перед вставкой записи
                            bool bCanPasteRec = true;

							// UI требует, чтобы высота выноски была одинаковой для всех объектов. То есть, если в одну выноску попало
							// несколько строк различной высоты - не вполне очевидно, что будет делать UI. Подобное ограничение существует
							// для Cut/Copy/Paste, поэтому логично распространить его и на Drag/Drop. Кроме того, формат вставляемых
							// сквозных объектов нам не известен, что может спровоцировать ошибки.
                            List<SpecLeaderInfo> leaders = McSpecHelper.GetRecLeaders(sourceSpec, record.RecordID);
                            // A record is skipped if any of its leaders holds more than one item.
                            if (leaders != null && leaders.Count > 0)
                            {
                                foreach (SpecLeaderInfo leaderInfo in leaders)
                                {
                                    if (leaderInfo != null && leaderInfo.items != null && leaderInfo.items.Count > 1)
                                    {
                                        bCanPasteRec = false;
                                        break;
                                    }
                                }
                            }

                            if (!bCanPasteRec)
                                continue;

							// A copy always gets a new record created with -1, and the source
							// record is left in place.
							if (record.IsCopied)
							{
								int newRecordID = spec.CreateRecord(-1);
								SpecRecord newRec = spec.GetRecordRef(newRecordID);
								if (newRec != null)
								{
									sourceSpec.Copy(newRec, record.RecordID);
									foreach (SpecStandartFields field in m_FieldsToSet.Keys)
									{
										newRec.SetFieldCont((int)field, m_FieldsToSet[field]);
									}
									newRec.SetFieldCont((int)SpecStandartFields.ePosition, 0); // сброшенная позиция
									// Missing mark data is treated as 0. Bits 64 and 2 are then
									// cleared on the copy; all other bits are kept.
									object objMarks = spec.GetRecordData(newRecordID, (int)SpecStandartFields.eMarks);
									if (objMarks == null)
										objMarks = 0;
									if (objMarks != null && objMarks is int)
									{
										int nMarks = (int)objMarks;
										nMarks &= ~64;
										nMarks &= ~2;
										spec.SetRecordData(newRecordID, (int)SpecStandartFields.eMarks, nMarks);
									}

									// The copy's section field is read as text. If it names
									// partition 2, a child specification object is created for the
									// new record and filled from the parent specification, as
									// Cmd_Create does for partition 2.
									object objDenotation = spec.GetRecordData(newRecordID, (int)SpecStandartFields.eSectionID);
									if (objDenotation is string && spec.GetPartitionIdByName((string)objDenotation) == 2)
									{
										McSpecificationObject newSpecObj = McObjectManager.Create(McSpecificationObject.TypeID) as McSpecificationObject;
										if (newSpecObj != null)
										{
											McObjectManager.Add2Document(newSpecObj.DbObject);
											newSpecObj.DbObject.Update();
											newSpecObj.Set_ParentSpecObject(specObj.ID);
											newSpecObj.Set_RecordID_InParentSpec(newRecordID);
											newSpecObj.UpdateDataFromParentSpec();
										}
									}
								}
							}
							else
							{
								// A move first asks for a record with the source's id. If that
								// returns a negative id, it falls back to CreateRecord(-1).
								int newRecordID = spec.CreateRecord(record.RecordID);
								if (newRecordID < 0)
								{
									newRecordID = spec.CreateRecord(-1);
								}
								SpecRecord newRec = spec.GetRecordRef(newRecordID);
								if (newRec != null)
								{
									sourceSpec.Copy(newRec, record.RecordID);
									foreach (SpecStandartFields field in m_FieldsToSet.Keys)
									{
										newRec.SetFieldCont((int)field, m_FieldsToSet[field]);
									}
									newRec.SetFieldCont((int)SpecStandartFields.ePosition, 0); // сброшенная позиция
									// Add throws if the same source record appears twice in the
									// list, so a record list must not repeat a source record.
									if (!old2new_RecIDs.ContainsKey(record.SourceSpecObjID)) 
										old2new_RecIDs[record.SourceSpecObjID] = new Dictionary<int, int>();
									old2new_RecIDs[record.SourceSpecObjID].Add(record.RecordID, newRecordID);

									// The source record is removed only after its data has been
									// copied into the new record.
									sourceSpec.RemoveRecord(record.RecordID);

									// A child specification object that belonged to the moved
									// record is re-parented to the target object and the new
									// record id, not deleted.
									McSpecificationObject childSpecObj = McSpecHelper.FindChildSpecObj(sourceSpecObj.ID, record.RecordID);
									if (childSpecObj != null)
									{
										childSpecObj.Set_ParentSpecObject(specObj.ID);
										childSpecObj.Set_RecordID_InParentSpec(newRecordID);
									}
								}
							}
						}
					}
				}
			}
			// Leaders of moved records are carried over using the old-to-new id map. Copies and
			// skipped records are not in the map.
			if (old2new_RecIDs.Count > 0)
			{
				McSpecHelper.CutPaste_MoveLeaders(spec, old2new_RecIDs);
			}
		}
		#endregion SpecProjectTree.Commands

		#endregion Методы
	}

}
