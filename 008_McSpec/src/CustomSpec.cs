/*
 * Defines the WPF commands for the specification tree and the entry-creation window. Each command
 * pairs a CanExecute test on the selected node or window view model with an Execute that either
 * sends a command code to SpecRoot.ExecuteCommand or acts on the active document view itself. The
 * tree commands turn the selected node into an assembly unit's specification object plus a record
 * index, where -1 means the assembly unit itself. They then check whether a format frame id or
 * position leaders exist. Most commands derive from CmdWithVisibility and set CmdVisibility inside
 * CanExecute, so one CanExecute call both enables the command and shows or hides it. The two
 * navigation commands share static state that CanExecute fills and Execute reads, so Execute
 * depends on CanExecute having run for the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels.Commands;
using Symbols = Pelvira.Symbols;


namespace McSpec
{
    // Ищет подходящую часть и формат рамки 
    public class CmdCreateFormat : CmdWithVisibility
	{
        /// <summary>
        /// The second base argument is the image index that CmdWithVisibility passes on to
        /// CommandItem; the display name comes from resources.
        /// </summary>
        public CmdCreateFormat() : base(McSpec.Resources.Strings.CreateFormat, 102)
        {
        }

        /// <summary>
        /// A false result becomes Hidden rather than only disabled. The CmdVisibility setter raises
        /// PropertyChanged only when the visibility actually flips, so calling this often costs no
        /// extra notifications.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            bool bCanExecute = _CanExecute(parameter);
            System.Windows.Visibility eVisibility = System.Windows.Visibility.Visible;
            if (!bCanExecute)
                eVisibility = System.Windows.Visibility.Hidden;

            this.CmdVisibility = eVisibility;

            return bCanExecute;
        }

        /// <summary>
        /// Rejects performance nodes and unsupported nodes before resolving the target. Any node
        /// that is neither an assembly unit nor a detail, and any detail without a parent assembly
        /// unit, leaves spObj null, so the result is false.
        /// </summary>
        private bool _CanExecute(object parameter)
        {
			if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
			{
				if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo)
				{
                    if (confInfo.IsItPerformanceNode)
                        return false;
					if (!confInfo.IsSupported)
						return false;

					// -1 stands for the assembly unit itself. It is replaced only when a detail
					// node that has a parent supplies its own RecordID.
					int nRecord = -1;
					Symbols.Specification.McSpecificationObject spObj = null;

					if (confInfo is ViewModels.SpecAssemblyUnitViewModel auVM)
					{
						spObj = auVM.SpecObject;
					}
					else if (confInfo is ViewModels.SpecDetailViewModel)
					{
						auVM = confInfo.GetParent_AssemblyUnit();
						if (auVM != null)
						{
							spObj = auVM.SpecObject;
							nRecord = confInfo.RecordID;
						}
					}
					//сборка или запись без подстановки рамки
					if (spObj != null)
					{
						// A negative index checks the assembly unit's own frame through
						// Get_FormatID. A record index checks the frame bound to that record
						// through Get_RecFormatID. This command is enabled only when that id is
						// Null. CmdShowFormat and CmdUnbindFormat apply the inverse test, so a
						// supported node with a resolvable object never has both pairs enabled at
						// once.
						if (nRecord < 0)
                        {
                            if (spObj.Get_FormatID().IsNull)
                                return true;
                        }
						else
                        {
							if (spObj.Get_RecFormatID(nRecord).IsNull)
								return true;
						}
					}
				}
			}
			return false;
		}

        /// <summary>
        /// The CanExecute checks are not repeated. An assembly unit node sends its own SpecObjID
        /// with -1. Any other node sends its parent's SpecObjID and its own RecordID, and if there
        /// is no parent, objID stays McObjectId.Null and is passed as it is.
        /// </summary>
        public override void Execute(object parameter)
        {
			if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
				return;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo))
				return;

			int nRecord = -1;
			McObjectId objID = McObjectId.Null;
            if (confInfo is ViewModels.SpecAssemblyUnitViewModel au_VM)
            {
				objID = au_VM.SpecObjID;
			}
            else
            {
                var auVM = confInfo.GetParent_AssemblyUnit();
                if (auVM != null)
                {
					objID = auVM.SpecObjID;
				}
				nRecord = confInfo.RecordID;
			}
			// SpecRoot does the frame creation, keyed by this command code, the specification
			// object id and the record index.
			SpecRoot.ExecuteCommand(eSpecCommand.eCmdCreateFormat, objID, nRecord);
		}
    }

    //==========================================================================================================
    //==========================================================================================================
    // Через спецификацию выделяет рамку
    public class CmdShowFormat : CmdWithVisibility
    {
        public CmdShowFormat() : base(McSpec.Resources.Strings.ShowFormat, 242)
        {
        }

		public override bool CanExecute(object parameter)
		{
			bool bCanExecute = _CanExecute(parameter);
			System.Windows.Visibility eVisibility = System.Windows.Visibility.Visible;
			if (!bCanExecute)
				eVisibility = System.Windows.Visibility.Hidden;

			this.CmdVisibility = eVisibility;

			return bCanExecute;
		}

		/// <summary>
		/// Resolves the target the same way as CmdCreateFormat but returns true when a frame id is
		/// already set. IsSupported is not checked here, so the frame of an unsupported node can
		/// still be shown.
		/// </summary>
		private bool _CanExecute(object parameter)
        {
			if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
			{
				if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo)
				{
                    if (confInfo.IsItPerformanceNode)
                        return false;
					int nRecord = -1;
					Symbols.Specification.McSpecificationObject spObj = null;
					if (confInfo is ViewModels.SpecAssemblyUnitViewModel)
					{
						spObj = (confInfo as ViewModels.SpecAssemblyUnitViewModel).SpecObject;
					}
					else if (confInfo is ViewModels.SpecDetailViewModel)
					{
						var auVM = confInfo.GetParent_AssemblyUnit();
						if (auVM != null)
						{
							spObj = auVM.SpecObject;
							nRecord = confInfo.RecordID;
						}
					}
					//сборка или запись с подстановкой рамки
					if (spObj != null)
					{
						if (nRecord < 0)
						{
							if (!spObj.Get_FormatID().IsNull)
								return true;
						}
						else
						{
							if (!spObj.Get_RecFormatID(nRecord).IsNull)
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Recomputes the frame id with the same resolution as CanExecute. If nothing resolves,
		/// formatID stays Null and the method ends without touching the view.
		/// </summary>
		public override void Execute(object parameter)
        {
			if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
				return;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo))
				return;

            int nRecord = -1;
            Symbols.Specification.McSpecificationObject spObj = null;
            if (confInfo is ViewModels.SpecAssemblyUnitViewModel au_VM)
            {
				spObj = au_VM.SpecObject;
			}
            else if (confInfo is ViewModels.SpecDetailViewModel)
            {
                var auVM = confInfo.GetParent_AssemblyUnit();
                if (auVM != null)
                {
					spObj = auVM.SpecObject;
                    nRecord = confInfo.RecordID;
				}
			}

            McObjectId formatID = McObjectId.Null;
            if (spObj != null)
            {
                if (nRecord < 0)
                    formatID = spObj.Get_FormatID();
                else
                    formatID = spObj.Get_RecFormatID(nRecord);
            }

			if (!formatID.IsNull)
			{
				// Works on the active document directly rather than through SpecRoot. With no
				// active document the command does nothing. Update runs on the same view right
				// after MakeObjectVisible.
				McDocument doc = McDocumentsManager.GetActiveDoc();
				if (doc != null)
				{
					doc.ActiveView.MakeObjectVisible(formatID);
					doc.ActiveView.Update();
				}
			}
		}
    }


    //==========================================================================================================
    //==========================================================================================================
    // Присоединяет рамку
    public class CmdBindFormat : CmdWithVisibility
    {
        public CmdBindFormat() : base(McSpec.Resources.Strings.BindFormat, 112)
        {
        }

        public override bool CanExecute(object parameter)
        {
            bool bCanExecute = _CanExecute(parameter);
            System.Windows.Visibility eVisibility = System.Windows.Visibility.Visible;
            if (!bCanExecute)
                eVisibility = System.Windows.Visibility.Hidden;

            this.CmdVisibility = eVisibility;

            return bCanExecute;
        }

        /// <summary>
        /// Same test as CmdCreateFormat: binding is offered only while the target has no frame id,
        /// so a bound frame has to be unbound before another can be bound.
        /// </summary>
        private bool _CanExecute(object parameter)
        {
			if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
			{
				if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo)
				{
                    if (confInfo.IsItPerformanceNode)
                        return false;
					if (!confInfo.IsSupported)
						return false;
					int nRecord = -1;
					Symbols.Specification.McSpecificationObject spObj = null;

					if (confInfo is ViewModels.SpecAssemblyUnitViewModel)
					{
						spObj = (confInfo as ViewModels.SpecAssemblyUnitViewModel).SpecObject;
					}
					else if (confInfo is ViewModels.SpecDetailViewModel)
					{
						var auVM = confInfo.GetParent_AssemblyUnit();
						if (auVM != null)
						{
							spObj = auVM.SpecObject;
							nRecord = confInfo.RecordID;
						}
					}
					//сборка или запись без подстановки рамки
					if (spObj != null)
					{
						if (nRecord < 0)
						{
							if (spObj.Get_FormatID().IsNull)
								return true;
						}
						else
						{
							if (spObj.Get_RecFormatID(nRecord).IsNull)
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Resolves the object id and record index exactly as CmdCreateFormat.Execute does; only
		/// the command code sent to SpecRoot differs.
		/// </summary>
		public override void Execute(object parameter)
        {
			if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
				return;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo))
				return;

			int nRecord = -1;
			McObjectId objID = McObjectId.Null;
			if (confInfo is ViewModels.SpecAssemblyUnitViewModel au_VM)
			{
				objID = au_VM.SpecObjID;
			}
			else
			{
				var auVM = confInfo.GetParent_AssemblyUnit();
				if (auVM != null)
				{
					objID = auVM.SpecObjID;
				}
				nRecord = confInfo.RecordID;
			}
			SpecRoot.ExecuteCommand(eSpecCommand.eCmdBindFormat, objID, nRecord);
		}
    }


    //==========================================================================================================
    //==========================================================================================================
    // Отсоединяет рамку
    public class CmdUnbindFormat : CmdWithVisibility
    {
        public CmdUnbindFormat() : base(McSpec.Resources.Strings.UnbindFormat, 555)
        {
        }

		public override bool CanExecute(object parameter)
		{
			bool bCanExecute = _CanExecute(parameter);
			System.Windows.Visibility eVisibility = System.Windows.Visibility.Visible;
			if (!bCanExecute)
				eVisibility = System.Windows.Visibility.Hidden;

			this.CmdVisibility = eVisibility;

			return bCanExecute;
		}

		/// <summary>
		/// Same test as CmdShowFormat, with the IsSupported requirement added: true only when the
		/// assembly unit or record already has a frame id.
		/// </summary>
		private bool _CanExecute(object parameter)
		{
			if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
			{
				if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo)
				{
					if (confInfo.IsItPerformanceNode)
						return false;
                    if (!confInfo.IsSupported)
                        return false;
					int nRecord = -1;
					Symbols.Specification.McSpecificationObject spObj = null;

					if (confInfo is ViewModels.SpecAssemblyUnitViewModel)
					{
						spObj = (confInfo as ViewModels.SpecAssemblyUnitViewModel).SpecObject;
					}
					else if (confInfo is ViewModels.SpecDetailViewModel)
					{
						var auVM = confInfo.GetParent_AssemblyUnit();
						if (auVM != null)
						{
							spObj = auVM.SpecObject;
							nRecord = confInfo.RecordID;
						}
					}
					//сборка или запись с подстановкой рамки
					if (spObj != null)
					{
						if (nRecord < 0)
						{
							if (!spObj.Get_FormatID().IsNull)
								return true;
						}
						else
						{
							if (!spObj.Get_RecFormatID(nRecord).IsNull)
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sends eCmdUnbindFormat with the same id and record resolution as the create and bind
		/// commands. A node without a parent assembly unit still sends McObjectId.Null together
		/// with its RecordID.
		/// </summary>
		public override void Execute(object parameter)
		{
            if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
                return;
            if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo))
                return;

			int nRecord = -1;
			McObjectId objID = McObjectId.Null;
			if (confInfo is ViewModels.SpecAssemblyUnitViewModel au_VM)
			{
				objID = au_VM.SpecObjID;
			}
			else
			{
				var auVM = confInfo.GetParent_AssemblyUnit();
				if (auVM != null)
				{
					objID = auVM.SpecObjID;
				}
				nRecord = confInfo.RecordID;
			}
			SpecRoot.ExecuteCommand(eSpecCommand.eCmdUnbindFormat, objID, nRecord);
		}
    }


    //==========================================================================================================
    //==========================================================================================================
    // Создает выноску на объект для текущей спецификации
    public class CmdCreatePosition : CommandItem
    {
        public CmdCreatePosition():base(McSpec.Resources.Strings.CreatePosition, 221)
        {
        }

        /// <summary>
        /// Derives from CommandItem and not from CmdWithVisibility, so this command is only ever
        /// enabled or disabled, never hidden. Only the existence of a parent assembly unit is
        /// checked; the record index and format ids play no part.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
                return false;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo))
				return false;
            if (confInfo.IsItPerformanceNode)
                return false;
			if (!confInfo.IsSupported)
				return false;

			var auVM = confInfo.GetParent_AssemblyUnit();
			if (auVM != null)
			{
                return true;
			}
			return false;
        }

        public override void Execute(object parameter)
        {
			if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
				return;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo))
				return;

			var auVM = confInfo.GetParent_AssemblyUnit();
			if (auVM == null)
				return;

			// The position is created in the parent assembly unit's specification for the node's
			// RecordID, whatever that index is.
			SpecRoot.ExecuteCommand(eSpecCommand.eCmd_CreatePosition, auVM.SpecObjID, confInfo.RecordID);
        }
    }

	/// <summary>
	/// Adds a bindable CmdVisibility so a view can hide a command as well as disable it. Derived
	/// commands assign it inside CanExecute, so the value is only as current as the last CanExecute
	/// call.
	/// </summary>
	public class CmdWithVisibility : Pelvira.Wpf.ViewModels.Commands.CommandItem, System.ComponentModel.INotifyPropertyChanged
	{
		public CmdWithVisibility(string strName, int imgIndex) : base(strName, imgIndex) {
            // Visible is the default value of the Visibility enum, so this assignment matches the
            // field's initial value and raises no PropertyChanged.
            CmdVisibility = System.Windows.Visibility.Visible;
        }

        //==============================================
        System.Windows.Visibility m_visibility;
		public System.Windows.Visibility CmdVisibility
		{
			get { return m_visibility; }
			set
			{
				// The equality check stops repeated notifications, because CanExecute runs often
				// and usually assigns the same value again.
				if (value != m_visibility)
				{
					m_visibility = value;
					this.NotifyPropertyChanged(() => CmdVisibility);
				}
			}
		}
	}

	//==========================================================================================================
	//==========================================================================================================
	public class CmdBindFormatID_ToModel : CmdWithVisibility
    {
		public CmdBindFormatID_ToModel() : base(McSpec.Resources.Strings.BindFormat, 23)
		{
        }

		/// <summary>
		/// Starts Hidden and becomes Visible only when the selected partition is Formats or Base;
		/// inside those partitions it is enabled only while no frame id is set.
		/// CmdRemoveFormatID_FromModel uses the same visibility test with the opposite id test, so
		/// in those partitions both buttons appear and exactly one of them is enabled.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
            //используем видимость для скрытия команды
            this.CmdVisibility = System.Windows.Visibility.Hidden;

			if (parameter is System.Windows.Window wnd)
			{
				if (wnd.DataContext is ViewModels.CreateEntryWindow_ViewModel vm)
				{
					if (vm.SelectedPartition is ViewModels.PartitionComboboxData item)
					{
						if (item.PartitionID == (int)Symbols.Specification.Partition.Formats
							|| item.PartitionID == (int)Symbols.Specification.Partition.Base
							)
						{
                            this.CmdVisibility = System.Windows.Visibility.Visible;
							if (vm.FormatID.IsNull)
								return true;
                            
                        }
                    }
                }
			}
			return false;
		}

        /// <summary>
        /// Hides the dialog so the user can pick an object in the drawing. The window is shown
        /// again on every path after the hide, including when the pick is cancelled or the chosen
        /// object is not a McFormat.
        /// </summary>
        public override void Execute(object parameter)
        {
			if (!(parameter is System.Windows.Window wnd))
				return;
			if (!(wnd.DataContext is ViewModels.CreateEntryWindow_ViewModel vm))
				return;
            wnd.HideWindow();

			McObjectId objID = McObjectManager.SelectObject(McSpec.Resources.Strings.SelectFormat);
            if (!objID.IsNull)
            {
                Symbols.McFormat formatObj = objID.GetObject() as Symbols.McFormat;
                if (formatObj != null)
                {
					Symbols.McFormat firstFormatObj = null;
					// The loop follows GetPrevSheet and keeps the last non-null result. Picking
					// sheet 3 of three linked sheets gives sheet 2, then sheet 1, and stops when
					// sheet 1 has no predecessor. The first sheet's id is what gets stored in
					// FormatID.
					Symbols.McFormat prevFormatObj = formatObj.GetPrevSheet(true);
					if (prevFormatObj != null)
					{
						while (prevFormatObj != null)
						{
							firstFormatObj = prevFormatObj;
							prevFormatObj = prevFormatObj.GetPrevSheet(true);
						}
                    }
					else
					{
						// A picked sheet with no predecessor is already the first one.
						firstFormatObj = formatObj;
					}

					if (firstFormatObj != null)
					{
						vm.FormatID = firstFormatObj.ID;
						//обозн, наименов, формат
						string firstFormatDesignation = null;
						string firstFormatName = null;
						string firstFormatSizes = null;
						// When the fill-from-node parameter is true, the && short-circuit skips
						// GetFormatProperties, and only FormatID changes. The name, designation
						// and format fields are overwritten only when the properties are read
						// successfully.
						if (!McParamManager.GetBoolParam(Constants.SPEC_PARAMETER_FILL_FROM_NODE)
                            && McSpecHelper.GetFormatProperties(firstFormatObj, out firstFormatDesignation, out firstFormatName, out firstFormatSizes))
						{
							vm.Denomination = firstFormatName;
							vm.Designation = firstFormatDesignation;
							vm.Format = firstFormatSizes;
						}
					}

				}
            }

			// The window is restored before RefreshCommands, which runs after FormatID and the
			// text fields may have changed.
			wnd.ShowWindow();
			vm.RefreshCommands();
		}
    }

	//==========================================================================================================
	//==========================================================================================================
	public class CmdRemoveFormatID_FromModel : CmdWithVisibility
	{
		public CmdRemoveFormatID_FromModel() : base(McSpec.Resources.Strings.UnbindFormat, 24)
		{
		}

		/// <summary>
		/// Visibility follows the same partition rule as CmdBindFormatID_ToModel. Enabling depends
		/// on FormatID being set.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			//используем видимость для скрытия команды
			this.CmdVisibility = System.Windows.Visibility.Hidden;

			if (parameter is System.Windows.Window wnd)
			{
				if (wnd.DataContext is ViewModels.CreateEntryWindow_ViewModel vm)
				{
					if (vm.SelectedPartition is ViewModels.PartitionComboboxData item)
					{
						if (item.PartitionID == (int)Symbols.Specification.Partition.Formats
							|| item.PartitionID == (int)Symbols.Specification.Partition.Base
							)
						{
							this.CmdVisibility = System.Windows.Visibility.Visible;
							if (!vm.FormatID.IsNull)
								return true;

						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Clearing the id needs no pick in the drawing, so unlike the bind command the window is
		/// not hidden. The text fields filled during binding are left as they are.
		/// </summary>
		public override void Execute(object parameter)
		{
			if (parameter is System.Windows.Window wnd)
			{
				if (wnd.DataContext is ViewModels.CreateEntryWindow_ViewModel vm)
				{
					vm.FormatID = McObjectId.Null;
				}
            }
		}
	}




	//==========================================================================================================
	//==========================================================================================================
	public class CmdTakeValueFromFormat : CmdWithVisibility
	{
		public CmdTakeValueFromFormat() : base(McSpec.Resources.Strings.TakeValueFromFormat, 25)
		{
		}

		/// <summary>
		/// Has no visibility logic, so it stays at the base default. It is enabled with no
		/// partition selected, or with the Formats, Base or PrepArea partition selected.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			if (parameter is System.Windows.Window wnd)
			{
				if (wnd.DataContext is ViewModels.CreateEntryWindow_ViewModel vm)
				{
					// A null selection has to be accepted here, because the type pattern on the
					// next check fails for null.
					if (vm.SelectedPartition == (ViewModels.PartitionComboboxData)null)
						return true;
					if (vm.SelectedPartition is ViewModels.PartitionComboboxData item)
					{
						if (item.PartitionID == (int)Symbols.Specification.Partition.Formats
							|| item.PartitionID == (int)Symbols.Specification.Partition.Base
							|| item.PartitionID == (int)Symbols.Specification.Partition.PrepArea
							)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		public override void Execute(object parameter)
		{
			if (!(parameter is System.Windows.Window wnd))
				return;
			if (!(wnd.DataContext is ViewModels.CreateEntryWindow_ViewModel vm))
				return;
			wnd.HideWindow();

			McObjectId objID = McObjectManager.SelectObject(McSpec.Resources.Strings.SelectFormat);
			if (!objID.IsNull)
			{
				Symbols.McFormat formatObj = objID.GetObject() as Symbols.McFormat;
				if (formatObj != null)
				{
					string firstFormatDesignation = null;
					string firstFormatName = null;
					string firstFormatSizes = null;
					// Only the sizes string is copied into Format; designation and name are read
					// and discarded. FormatID is not changed, and any sheet can be picked because
					// there is no walk back to the first sheet.
					if (McSpecHelper.GetFormatProperties(formatObj, out firstFormatDesignation, out firstFormatName, out firstFormatSizes))
					{
						vm.Format = firstFormatSizes;
					}
				}
			}

			wnd.ShowWindow();
			vm.RefreshCommands();
		}
	}





    //==========================================================================================================
    //==========================================================================================================
    public class CmdShowPosition : CmdWithVisibility
    {
		public CmdShowPosition() : base(McSpec.Resources.Strings.ShowPosition, 26)
		{
		}

		/// <summary>
		/// Starts Visible and is hidden only when the record has more than one leader. In that case
		/// CmdNavigateViaPositions, which is visible only for more than one leader, is offered
		/// instead. With no leaders the command stays visible but disabled; with exactly one it is
		/// enabled.
		/// </summary>
		public override bool CanExecute(object parameter)
        {
            //используем видимость для скрытия команды
            this.CmdVisibility = System.Windows.Visibility.Visible;

            if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
            {
                if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel stAUnit)
                {
                    ViewModels.SpecAssemblyUnitViewModel auVM = stAUnit.GetParent_AssemblyUnit();
                    if (auVM != null)
                    {
                        Symbols.Specification.McSpecificationObject spObj = auVM.SpecObject;
                        if (spObj != null)
                        {
                            Symbols.Specification.McSpecification spSpecification = spObj.getSpecification() as Symbols.Specification.McSpecification;
                            if (spSpecification != null)
                            {
                                // The leader count for the node's RecordID decides every outcome:
                                // 0 disables, 1 enables, and more than 1 hides.
                                var sli_list = McSpecHelper.GetRecLeaders(spSpecification, stAUnit.RecordID);
                                if (sli_list.Count > 1)
                                {
                                    //прячем команду
									this.CmdVisibility = System.Windows.Visibility.Hidden;
								}
                                else if (sli_list.Count == 1)
                                    return true;
                            }

                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Repeats the whole lookup rather than reusing anything from CanExecute. Only a list with
        /// exactly one leader leads to a visible change.
        /// </summary>
        public override void Execute(object parameter)
        {
			if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
				return;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel stAUnit))
				return;

			ViewModels.SpecAssemblyUnitViewModel auVM = stAUnit.GetParent_AssemblyUnit();
			if (auVM == null)
				return;

			Symbols.Specification.McSpecificationObject spObj = auVM.SpecObject;
			if (spObj == null)
				return;

			Symbols.Specification.McSpecification spSpecification = spObj.getSpecification() as Symbols.Specification.McSpecification;
			if (spSpecification == null)
				return;

			var sli_list = McSpecHelper.GetRecLeaders(spSpecification, stAUnit.RecordID);
			if (sli_list.Count == 1)
			{
				McDocument doc = McDocumentsManager.GetActiveDoc();
				if (doc != null)
				{
					// The single leader's idLeader goes to MakeObjectVisible of the active view,
					// followed by Update.
					doc.ActiveView.MakeObjectVisible(sli_list[0].idLeader);
					doc.ActiveView.Update();
				}
			}
        }
    }

	//==========================================================================================================
	//==========================================================================================================
	public class CmdEditPosition : CmdWithVisibility
	{
		public CmdEditPosition() : base(McSpec.Resources.Strings.EditPosition, 235)
		{
		}

		/// <summary>
		/// Same visibility and enabling rules as CmdShowPosition, so for one selection these two
		/// commands appear, hide and enable together.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			//используем видимость для скрытия команды
			this.CmdVisibility = System.Windows.Visibility.Visible;

			if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
			{
				if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel stAUnit)
				{
					ViewModels.SpecAssemblyUnitViewModel auVM = stAUnit.GetParent_AssemblyUnit();
					if (auVM != null)
					{
						Symbols.Specification.McSpecificationObject spObj = auVM.SpecObject;
						if (spObj != null)
						{
							Symbols.Specification.McSpecification spSpecification = spObj.getSpecification() as Symbols.Specification.McSpecification;
							if (spSpecification != null)
							{
								var sli_list = McSpecHelper.GetRecLeaders(spSpecification, stAUnit.RecordID);
								if (sli_list.Count > 1)
								{
									//прячем команду
									this.CmdVisibility = System.Windows.Visibility.Hidden;
								}
								else if (sli_list.Count == 1)
									return true;
							}

						}
					}
				}
			}
			return false;
		}

		public override void Execute(object parameter)
		{
			if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
				return;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel stAUnit))
				return;

			ViewModels.SpecAssemblyUnitViewModel auVM = stAUnit.GetParent_AssemblyUnit();
			if (auVM == null)
				return;

			Symbols.Specification.McSpecificationObject spObj = auVM.SpecObject;
			if (spObj == null)
				return;

			Symbols.Specification.McSpecification spSpecification = spObj.getSpecification() as Symbols.Specification.McSpecification;
			if (spSpecification == null)
				return;

			var sli_list = McSpecHelper.GetRecLeaders(spSpecification, stAUnit.RecordID);
			if (sli_list.Count == 1)
			{
				// Editing goes through SpecRoot with the leader's id only; no specification object
				// or record index is passed.
				SpecRoot.ExecuteCommand(eSpecCommand.eCmd_EditLeader, sli_list[0].idLeader);
			}
		}
	}



	//==========================================================================================================
	//==========================================================================================================
	// Сброс номера позиции
	public class CmdResetPositionNumber : CmdWithVisibility
	{
		public CmdResetPositionNumber() : base(McSpec.Resources.Strings.ResetPositionNumber, 3)
		{
		}

		/// <summary>
		/// Has no visibility logic. It is enabled only for a record (RecordID &gt;= 0) whose POS
		/// field holds a boxed int above zero; null, non-int or zero values disable it. For
		/// example, POS 5 enables the command, and after Execute writes 0 the same check returns
		/// false.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
            if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
            {
                if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo)
                {
                    int nRecord = confInfo.RecordID;
                    if (nRecord >= 0)
                    {
						var auVM = confInfo.GetParent_AssemblyUnit();
						if (auVM != null)
						{
							Symbols.Specification.McSpecificationObject spObj = auVM.SpecObject;
							if (spObj != null)
							{
								Symbols.Specification.McSpecification spSpecification = spObj.getSpecification() as Symbols.Specification.McSpecification;
								if (spSpecification != null)
								{
									var recPosRef = spSpecification.GetRecordData(nRecord, (int)Symbols.Specification.SpecStandartFields.POS);
									if (recPosRef is int && (int)recPosRef > 0)
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
            return false;
		}

		/// <summary>
		/// Does not check RecordID or the current POS value. It asks SpecRoot to set the POS field
		/// of this record in the parent's specification object to 0.
		/// </summary>
		public override void Execute(object parameter)
		{
			if (!(parameter is ViewModels.SpecProjectManager_ViewModel vm))
				return;
			if (!(vm.SelectedItem is ViewModels.SpecRecNodeViewModel confInfo))
				return;
			var auVM = confInfo.GetParent_AssemblyUnit();
			if (auVM == null)
				return;

			Symbols.Specification.McSpecificationObject spObj = auVM.SpecObject;
			if(spObj == null)
				return;

			SpecRoot.ExecuteCommand_SetSpecData(spObj.ID, confInfo.RecordID, Symbols.Specification.SpecStandartFields.POS, 0);
		}
	}





    //==========================================================================================================
    //==========================================================================================================
    public class CmdNavigateViaPositions : CmdWithVisibility
    {
        /// <summary>
        /// Static, so the forward and backward instances share one leader list and one current
        /// leader. CanExecute rebuilds the list on each call, and Execute only reads it.
        /// </summary>
        static protected List<Symbols.Specification.SpecLeaderInfo> m_sliList = null;
        /// <summary>
        /// Id of the leader last shown. It persists across selections, and CanExecute resets it to
        /// Null when it is not in the newly built list.
        /// </summary>
        static protected McObjectId m_curID;

		/// <summary>
		/// CmdNavigateAndShowPosition's constructor overwrites Name, Image and DisabledImage after
		/// this base call.
		/// </summary>
		public CmdNavigateViaPositions() : base("Navigate via positions", -1)
		{
        }

		/// <summary>
		/// Visible and enabled only when the record has more than one leader, which is exactly
		/// where CmdShowPosition and CmdEditPosition hide themselves.
		/// </summary>
		public override bool CanExecute(object parameter)
        {
            //используем видимость для скрытия команды
            this.CmdVisibility = System.Windows.Visibility.Hidden;

            if (parameter is ViewModels.SpecProjectManager_ViewModel vm)
            {
                if (vm.SelectedItem is ViewModels.SpecRecNodeViewModel stAUnit)
                {
                    ViewModels.SpecAssemblyUnitViewModel auVM = stAUnit.GetParent_AssemblyUnit();
                    if (auVM != null)
                    {
                        Symbols.Specification.McSpecificationObject spObj = auVM.SpecObject;
                        if (spObj != null)
                        {
                            Symbols.Specification.McSpecification spSpecification = spObj.getSpecification() as Symbols.Specification.McSpecification;
                            if (spSpecification != null)
                            {
                                // Assigned on every check, even when the count is 0 or 1, so a
                                // later Execute uses whatever list the most recent CanExecute
                                // built.
                                m_sliList = McSpecHelper.GetRecLeaders(spSpecification, stAUnit.RecordID);
                                if (m_sliList.Count > 1)
                                {
                                    //понятия не имею на каком мы месте
                                    if (!m_curID.IsNull)
                                    {
                                        //проверяем что м0_curID содержится в списке
										bool bFound = false;
										// If the remembered leader is not in this record's list,
										// it is cleared, so the next Execute restarts from the
										// first leader.
										foreach(var leaderInfo in  m_sliList)
                                        {
                                            if(leaderInfo.idLeader == m_curID)
                                            {
                                                bFound = true;
                                                break;
                                            }
										}
                                        //нету (например в прошлый раз, был выбран элемент из другого подразделения) 
                                        if(!bFound)
                                            m_curID = McObjectId.Null;
									}
									//делаем команду видимой
									this.CmdVisibility = System.Windows.Visibility.Visible;
									return true;
                                }
                            }

                        }
                    }
                }
            }
            return false;
        }
    }

    public class CmdNavigateAndShowPosition : CmdNavigateViaPositions
    {
        /// <summary>
        /// Set once in the constructor. The forward and backward instances differ only in this
        /// flag, the name and the image.
        /// </summary>
        bool m_bForward;

        public CmdNavigateAndShowPosition(bool bForward)
        {
            m_bForward = bForward;
            if (m_bForward)
            {
                this.Name = McSpec.Resources.Strings.ShowNextPosition;
                this.Image = Pelvira.Wpf.Media.McImageService.GetCommonImage(257);
				this.DisabledImage = Pelvira.Wpf.Media.McImageService.GetCommonGrayedOutImage(257);
            }
            else
            {
                this.Name = McSpec.Resources.Strings.ShowPrevPosition;
                this.Image = Pelvira.Wpf.Media.McImageService.GetCommonImage(256);
				this.DisabledImage = Pelvira.Wpf.Media.McImageService.GetCommonGrayedOutImage(256);
			}
        }

        /// <summary>
        /// Steps through the shared list with wrap-around. With leaders [A, B, C] and no current
        /// leader, the current is first set to A; forward then moves to index 1 (B), and backward
        /// wraps from 0 to 2 (C). Further forward presses cycle C, A, B.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (m_sliList != null)
            {
                if (m_curID.IsNull)
                {
                    if( m_sliList.Count > 0 )
                        m_curID = m_sliList[0].idLeader;
                }
                // If the current id is not in the list, indx is -1, no step is taken, and the view
                // is still asked to show the unchanged m_curID.
                int indx = m_sliList.FindIndex(s => s.idLeader == m_curID);
                if (indx >= 0)
                {
                    if (m_bForward)
                    {
                        indx++;
                        if (indx >= m_sliList.Count)
                            indx = 0;
                    }
                    else
                    {
                        indx--;
                        if (indx < 0)
                            indx = m_sliList.Count - 1;
                    }
                    if (indx >= 0 && indx < m_sliList.Count)
                    {
                        m_curID = m_sliList.ElementAt(indx).idLeader;
                    }
                    else
						McContext.DebugOutputMessage("Error: incorrect index in navigate via positions command.");
				}
                
                // Display happens after the index update, so the leader shown is the new current
                // one, and the same id is remembered for the next press.
                McDocument doc = McDocumentsManager.GetActiveDoc();
                if(doc != null)
                {
					doc.ActiveView.MakeObjectVisible(m_curID);
					doc.ActiveView.Update();
                }

			}
        }
    }

}
