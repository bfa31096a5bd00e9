/*
 * Hosts the 3D-history WPF panel in a native child window so the host's tab manager can show it as
 * a tab, and passes host events to the panel's view model. Register builds the single instance,
 * registers the service commands and the tab, and only then subscribes to global events;
 * Unregister undoes these steps. Most handlers first check the window's visibility. When it is
 * hidden they only mark the active tree as needing an update. A static counter tracks nesting
 * depth between CommandStart and CommandEnded, and the History3dView overrides let other code
 * track, refresh and read the tree's selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.StringResources;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using System.Linq;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>3D-History. GUI-контрол вкладки.</summary>
	public sealed class PanelInteropControl : History3dView, IMgdBaseDialog, IDisposable
	{
		// IMgdBaseDialog

		public nint GetHandle()
		{
			// The handle exists once the constructor has built the HwndSource, so the tab host can
			// embed this window.
			return this.HwndSource.Handle;
		}

		public bool OnEvent(int eventType, object param1, object param2)
		{
			return false; // always unhandled event
		}

		public void Dispose()
		{
		}

		#region Реализация скелетоном вкладки

		/// <summary>Одиночный объект.</summary>
		public static PanelInteropControl Instance { get { return _instance; } }
		/// <summary>
		/// Set only by Register and cleared only by Unregister after a successful removal; Instance
		/// returns null before registration.
		/// </summary>
		private static PanelInteropControl _instance;

		/// <summary>Счетчик выполняющихся команд.</summary>
		private static int CommandCounter { get; set; }

		/// <summary>Системное имя вкладки.</summary>
		private const string TabSysName = "3DHistoryNet";

		/// <summary>Признак зарегистрированной вкладки.</summary>
		private static bool TabIsRegistered { get; set; }

		/// <summary>Окно вкладки.</summary>
		private HwndSource HwndSource { get; set; }

		/// <summary>Обертка для API Windows.</summary>
		[DllImport("user32.dll")]
		static extern bool IsWindowVisible(nint hWnd);

		/// <summary>Признак видимости вкладки.</summary>
		private bool _visible;

		/// <summary>Контроллер вкладки.</summary>
		private PanelControl PanelControl { get; set; }

		/// <summary>Модель вкладки.</summary>
		private PanelViewModel PanelViewModel { get; set; }

		/// <summary>Конструктор.</summary>
		private PanelInteropControl()
		{
			// The view model is created first so it can become the control's DataContext on the
			// next line.
			this.PanelViewModel = new PanelViewModel();
			this.PanelControl = new PanelControl { DataContext = this.PanelViewModel };

			// The window is a WS_CHILD of the host's main window, and HwndHook receives its
			// messages before WPF does.
			var sourceParams = new HwndSourceParameters()
			{
				ParentWindow = McContext.MainWindow().Handle,
				WindowStyle = (int)(WindowStyles.WS_CHILD | WindowStyles.WS_TABSTOP),
				WindowName = "Mc3dHistoryControl",
				HwndSourceHook = new HwndSourceHook(HwndHook)
			};
			this.HwndSource = new HwndSource(sourceParams);
			this.HwndSource.RootVisual = this.PanelControl;
			// With Manual sizing the content does not set the window size, so the tab host
			// controls it.
			this.HwndSource.SizeToContent = SizeToContent.Manual;
			this.HwndSource.CompositionTarget.BackgroundColor = System.Windows.SystemColors.ControlColor;
		}

		/// <summary>Команда-заглушка для показа вкладки.</summary>
		public static void mockCommand_ShowTab3dHistoryNet()
		{
			McContext.SendObject(new Point3d(0, 0, 1));
		}

		/// <summary>Регистрация вкладки.</summary>
		public static void Register(bool b3dEnabled)
		{
			// Registration goes ahead only when the HNM bit is set in the platform ID.
			if((McContext.PlatformID & McPlatformId.HNM) == 0)
			{	// Платформа не НМ.
				return;
			}
			// With 3D disabled, only the stub command is registered and no tab is created. This
			// path skips the TabIsRegistered check, so it runs on every such call.
			if(!b3dEnabled)
			{	// Регистрация только команды.
				McContext.RegisterCommand("showtab3DHistoryNet", mockCommand_ShowTab3dHistoryNet, unchecked((CommandFlags)0x82000000));
				return;
			}
			// Repeated calls would otherwise create a second instance and tab.
			if(TabIsRegistered == true)
			{	// Уже зарегистрирована
				return;
			}

			var tabManager = McContext.GetTabManager();
			if(tabManager == null)
			{	// Нет менеджера
				return;
			}

			// Images are initialized before the tab is added, and Unregister uninitializes them.
			Images.Initialize();

			// Регистрация сервисных команд для кнопки обновить
			McContext.RegisterCommand("hist3dservice", History3dService.Command, unchecked((CommandFlags)0x82000004));
			McContext.RegisterCommand("hist3dupdate", PanelViewModel.History3dUpdateCommand, unchecked((CommandFlags)0x82000000));

			// Регистрация вкладки и экземпляра интероп-контрола вкладки.
			History3dView._history3dView = _instance = new PanelInteropControl();
			TabIsRegistered = tabManager.Add(_instance, Resources.TabName, TabSysName, Resources.TabIcon, System.Drawing.Color.Magenta);
			if(TabIsRegistered == true)
			{
				_instance.SubscribeToGlobalEvents();
			}
		}

		/// <summary>Отменить регистрацию вкладки.</summary>
		public static void Unregister()
		{
			if(TabIsRegistered == false)
			{	// Не зарегистрирована
				return;
			}

			// Events are detached first, so the panel stops receiving host events even if the
			// removal below fails.
			_instance.UnsubscribeFromGlobalEvents();

			var tabManager = McContext.GetTabManager();
			if(tabManager == null)
			{
				return;
			}
			// The singleton, the shared field and the flag are cleared only when removal succeeds.
			// Otherwise the tab still counts as registered.
			if(tabManager.Remove(_instance))
			{
				_instance = null;
				History3dView._history3dView = null;
				TabIsRegistered = false;
			}

			// Runs whenever a tab manager exists, whether or not the removal succeeded.
			Images.Uninitialize();
		}

		/// <summary>
		/// Called only after the tab was added. Undo and Redo share one handler.
		/// </summary>
		private void SubscribeToGlobalEvents()
		{
			GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
			GlobalEvents.DeactivateDocument += GlobalEvents_DeactivateDocument;
			GlobalEvents.ActivateSheet += GlobalEvents_ActivateSheet;
			GlobalEvents.BlockOpCompleted += GlobalEvents_BlockOperationCompleted;
			GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
			GlobalEvents.CloseDocument += GlobalEvents_CloseDocument;
			GlobalEvents.CommandEnded += GlobalEvents_CommandEnded;
			GlobalEvents.CommandStart += GlobalEvents_CommandStart;
			GlobalEvents.PreselectObject += GlobalEvents_PreselectObject;
			GlobalEvents.SelectionChanged += GlobalEvents_SelectionChanged;
			GlobalEvents.Undo += GlobalEvents_UndoRedo;
			GlobalEvents.Redo += GlobalEvents_UndoRedo;
			GlobalEvents.IsolationStateChanged += GlobalEvents_OnIsolationStateChaged;
		}

		/// <summary>
		/// Detaches exactly the handlers SubscribeToGlobalEvents attached, in reverse order.
		/// </summary>
		private void UnsubscribeFromGlobalEvents()
		{
			GlobalEvents.IsolationStateChanged -= GlobalEvents_OnIsolationStateChaged;
			GlobalEvents.Redo -= GlobalEvents_UndoRedo;
			GlobalEvents.Undo -= GlobalEvents_UndoRedo;
			GlobalEvents.SelectionChanged -= GlobalEvents_SelectionChanged;
			GlobalEvents.PreselectObject -= GlobalEvents_PreselectObject;
			GlobalEvents.CommandStart -= GlobalEvents_CommandStart;
			GlobalEvents.CommandEnded -= GlobalEvents_CommandEnded;
			GlobalEvents.CloseDocument -= GlobalEvents_CloseDocument;
			GlobalEvents.ChangesCompleted -= GlobalEvents_ChangesCompleted;
			GlobalEvents.BlockOpCompleted -= GlobalEvents_BlockOperationCompleted;
			GlobalEvents.ActivateSheet -= GlobalEvents_ActivateSheet;
			GlobalEvents.DeactivateDocument -= GlobalEvents_DeactivateDocument;
			GlobalEvents.ActivateDocument -= GlobalEvents_ActivateDocument;
		}

		/// <summary>Контроллирует видимость вкладки.</summary>
		private bool VerifyVisibile()
		{
			// The native visibility is cached in _visible and pushed to the view model only on a
			// change. For example, a hidden-to-visible switch sets both and returns true, while a
			// repeat query returns true without touching IsVisible.
			var visible = IsWindowVisible(this.HwndSource.Handle);
			if(_visible != visible)
			{
				_visible = visible;
				this.PanelViewModel.IsVisible = visible;
			}

			return _visible;
		}

		private bool VerifyNeedUpdateNow()
		{
			// A hidden panel skips the work but sets NeedUpdate on the active tree, so the tree
			// can refresh later. The return value tells callers whether to update now.
			bool visible = this.VerifyVisibile();
			if(visible == false)
			{
				var tree = this.PanelViewModel.ActiveHistoryTree;
				if(tree != null)
				{
					tree.NeedUpdate = true;
				}
			}

			return visible;
		}

		/// <summary>Обработчик виндов-сообщений.</summary>
		private nint HwndHook(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
		{
			// Each paint is a point where the tab may have been shown or hidden, so visibility is
			// re-checked.
			const int WM_PAINT = 0xF;
			const int WM_GETDLGCODE = 0x87;

			switch(msg)
			{
				case WM_PAINT:
					VerifyVisibile();
					break;
				// Answering DLGC_WANTCHARS | DLGC_WANTARROWS tells the host's dialog handling to
				// pass character and arrow keys to this window's WPF controls.
				case WM_GETDLGCODE:
					handled = true;
					return new IntPtr(0x80 | 0x1 /*DLGC_WANTCHARS | DLGC_WANTARROWS*/);
			}

			// Other messages leave handled false, so normal processing continues.
			return IntPtr.Zero;
		}

		/// <summary>Событие "Активация документа".</summary>
		private void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
		{
			// Activations caused by autosave are ignored.
			if(e.IsAutosave) return;

			// As in every handler, exceptions are written to debug output instead of propagating
			// back to the host's event source.
			try
			{
				this.PanelViewModel.OnActivateDocument(e.Document);
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		private void GlobalEvents_DeactivateDocument(object sender, DocumentEventArgs e)
		{
			if(e.IsAutosave) return;

			try
			{
				this.PanelViewModel.OnDeactivateDocument(e.Document);
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Активация вкладки".</summary>
		private void GlobalEvents_ActivateSheet(object sender, DocumentEventArgs e)
		{
			// Activating a sheet triggers the same view-model refresh as activating a document.
			if(e.IsAutosave) return;

			try
			{
				this.PanelViewModel.OnActivateDocument(e.Document);
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Заверешение операции с блоком".</summary>
		private void GlobalEvents_BlockOperationCompleted(object sender, System.EventArgs e)
		{
			if(VerifyNeedUpdateNow() == false) return;

			try
			{
				this.PanelViewModel.OnBlockOperationCompleted();
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Изменение документа завершено".</summary>
		private void GlobalEvents_ChangesCompleted(object sender, ChangesEventsArgs e)
		{
			if(VerifyNeedUpdateNow() == false) return;

			try
			{
				// Event erase
				var erasedFromEvent = new HashSet<Pelvira.McObjectId>(e.getErased());
				// Every erased id is reported, with no filtering.
				var erased = new HashSet<Pelvira.McObjectId>();
				foreach(var itemId in erasedFromEvent)
				{
					erased.Add(itemId);
				}

				// Added not by undo and not erased
				var appendedFromEvent = new HashSet<Pelvira.McObjectId>(e.getAppended());
				var added = new HashSet<Pelvira.McObjectId>();
				foreach(var itemId in appendedFromEvent)
				{
					// Added excludes ids whose IdHostTopDoc is null and ids erased in the same
					// event. For example, an id both appended and erased is reported only as
					// erased.
					if(itemId.IdHostTopDoc.IsNull == false && erasedFromEvent.Contains(itemId) == false)
					{
						added.Add(itemId);
					}
				}

				// Changed not by undo and not related to added or erased
				var changedFromEvent = e.getChanged();
				var changed = new HashSet<Pelvira.McObjectId>();
				foreach(var itemId in changedFromEvent)
				{
					// Changed excludes ids appended or erased in the same event. For example, an
					// id appended and then modified is reported only as added.
					if(itemId.IdHostTopDoc.IsNull == false && appendedFromEvent.Contains(itemId) == false && erasedFromEvent.Contains(itemId) == false)
					{
						changed.Add(itemId);
					}
				}

				this.PanelViewModel.OnChangesComplete(added, changed, erased);
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Закрытие документа".</summary>
		private void GlobalEvents_CloseDocument(object sender, DocumentEventArgs e)
		{
			// Document closing is handled even when the panel is hidden and during autosave.
			try
			{
				this.PanelViewModel.OnCloseDocument(e.Document);
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Заверешение команды".</summary>
		private void GlobalEvents_CommandEnded(object sender, StringEventArgs e)
		{
			try
			{
				// The counter is decremented before use, so the value passed is the depth after
				// this command. For example, starting A (1) and nested B (2), then ending B gives
				// 1 and ending A gives 0. Only the follow-up update depends on visibility.
				this.PanelViewModel.OnCommandEnd(e.Value, --CommandCounter);
				this.PanelControl.OnPlatformCommandEnd(e.Value);
				if(VerifyNeedUpdateNow() == true)
				{
					this.PanelViewModel.OnCommandEndForUpdate();
				}
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Начало команды".</summary>
		private void GlobalEvents_CommandStart(object sender, StringEventArgs e)
		{
			try
			{
				// Pre-increment passes the depth including this command, which pairs with the
				// decrement in CommandEnded.
				this.PanelViewModel.OnCommandStart(e.Value, ++CommandCounter);
				this.PanelControl.OnPlatformCommandStart(e.Value);
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Предвыделение объекта".</summary>
		private void GlobalEvents_PreselectObject(object sender, ObjectEventArgs e)
		{
			if(VerifyNeedUpdateNow() == false) return;

			try
			{
				this.PanelViewModel.OnPreselectObject(e.ObjectId);
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>Событие "Изменилась выборка".</summary>
		private void GlobalEvents_SelectionChanged(object sender, SelChangedEventArgs e)
		{
			if(VerifyNeedUpdateNow() == false) return;

			// Records whether this handler claimed SelectionSource, so the finally block resets
			// only a value it set itself.
			bool isFirst = false;

			try
			{
				// When no source is set, Document is marked for the duration of this call so tree
				// code can tell the change came from the document. Tree means the tree made this
				// selection, so echoing it back is skipped.
				if(TreeItemViewModel.SelectionSource == SelectionSource.None)
				{
					TreeItemViewModel.SelectionSource = SelectionSource.Document;
					isFirst = true;
				}
				else if(TreeItemViewModel.SelectionSource == SelectionSource.Tree)
				{	// Выборку в дереве организовали мы, чтобы не жужжать, дополнительно не выделяем
					return;
				}
				this.PanelViewModel.OnSelectionChanged(e.GetSelection());
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
			finally
			{
				if(isFirst == true)
				{
					TreeItemViewModel.SelectionSource = SelectionSource.None;
				}
			}
		}

		/// <summary>Событие "Команды Undo/Redo".</summary>
		private void GlobalEvents_UndoRedo(object sender, System.EventArgs e)
		{
			// Refreshes whether RebuildModelCommand can execute on every undo and redo, even while
			// the panel is hidden.
			if(this.PanelViewModel != null)
			{
				((DelegateCommand)this.PanelViewModel.RebuildModelCommand).RaiseCanExecuteChanged();
			}

			if(VerifyNeedUpdateNow() == false) return;

			try
			{
				this.PanelViewModel.OnUndoRedo();
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		private void GlobalEvents_OnIsolationStateChaged(object sender, IsolationStateChangedEventArgs e)
		{
			// Only isolation changes on HistoryItem or McBlockRef matter. Each is reported as a
			// change to that one id, with empty added and erased sets, regardless of visibility.
			if(!e.ObjectID.IdentifiesObjectOfType<HistoryItem>() && !e.ObjectID.IdentifiesObjectOfType<McBlockRef>())
			{
				return;
			}
			McObjectId[] noIds = { };
			this.PanelViewModel.OnChangesComplete(noIds, new McObjectId[] { e.ObjectID }, noIds);
		}

		#endregion


		/// <summary>
		/// Holds three id lists, one each for appended, changed and erased objects. Each list is
		/// created with the instance, and callers fill it through the getters.
		/// </summary>
		public class DocumentChanges
		{
			public List<McObjectId> AppendedObjectIds { get { return _appendedObjectIds; } }
			public List<McObjectId> ChangedObjectIds { get { return _changedObjectIds; } }
			public List<McObjectId> ErasedObjectIds { get { return _erasedObjectIds; } }

			private List<McObjectId> _appendedObjectIds = new List<McObjectId>();
			private List<McObjectId> _changedObjectIds = new List<McObjectId>();
			private List<McObjectId> _erasedObjectIds = new List<McObjectId>();
		}
	
		#region Interaction with history item

		/// <summary>Как в 3dListControl.cs: /// Помечает объект на анимационной панели.</summary>
		protected override void TrackHistoryItemOverride(McObjectId itemId)
		{
			// A hidden tab is first activated through the tab manager (skipped if there is none),
			// then the item is tracked.
			if(!this.VerifyVisibile())
            {
				McContext.GetTabManager()?.Activate(this);
			}    
			this.PanelControl.TrackHistoryItem(itemId);
		}

		/// <summary>Как в 3dListControl.cs: /// Перестроить анимационную панель.</summary>
		protected override void UpdateOverride()
		{
			// Unlike VerifyNeedUpdateNow, a hidden panel here returns without marking the tree for
			// a later update.
			if(!this.VerifyVisibile())
			{
				return;
			}
			this.PanelControl.Update();
		}

		protected override void UpdateTreeItemOverride(McObjectId objectId)
		{
			if(this.VerifyNeedUpdateNow() == false) return;

			try
			{
				var model = this.PanelViewModel.ActiveHistoryTree;
				// A null id refreshes the children of the whole active tree.
				if(objectId.IsNull)
				{
					model.UpdateChildren();
					return;
				}

				ObjectTreeItemViewModel itemToUpdate = null;
				// The callback picks out the ObjectTreeItemViewModel whose ObjectId equals
				// objectId. If none matches, nothing is refreshed.
				model.Enumerate(0, item =>
				{
					if(item is ObjectTreeItemViewModel treeItem && treeItem.ObjectId == objectId)
					{
						itemToUpdate = treeItem;
						return true;
					}

					return false;
				});
				if(itemToUpdate != null)
				{
					itemToUpdate.UpdateChildren();
				}
			}
			catch(System.Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		protected override List<McObjectComplexId> GetSelectedItemsOverride()
		{
			var items = new List<McObjectComplexId>();

			// Returns an empty list when there is no active tree.
			var tree = this.PanelViewModel.ActiveHistoryTree;
			if(tree == null)
			{
				return items;
			}

			// из-за перетоделения не получается использовать Linq
			foreach(TreeItemViewModel item in tree.SelectedItems)
			{
				ObjectTreeItemViewModel treeItem = item as ObjectTreeItemViewModel;
				// A virtual item stands for its nearest ObjectTreeItemViewModel ancestor, so that
				// ancestor can be added once per selected virtual child. Other non-object items
				// are skipped.
				if(treeItem == null && item is VirtualObjectTreeItemViewModel)
				{
					for(var parentItem = item.Parent;  parentItem != null; parentItem = parentItem.Parent)
					{
						if(parentItem is ObjectTreeItemViewModel parentTreeItem)
						{
							treeItem = parentTreeItem;
							break;
						}
					}
				}
				if(treeItem != null)
				{
					var itemIdComplex = treeItem.GetObjectComplexId();
					items.Add(itemIdComplex);
				}
			}

			return items;
		}
		#endregion //Interaction with history item
	}
}
