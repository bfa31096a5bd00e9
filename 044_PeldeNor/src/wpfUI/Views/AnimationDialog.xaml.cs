using Renlelia.Settings;
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;
using PeldeNor.wpfUI.AttachedProperties;
using PeldeNor.wpfUI.Controls;
using PeldeNor.wpfUI.ViewModels;
using PeldeNor.Resources;
using Microsoft.Win32;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Wpf;
using Pelvira.Wpf.AttachedProperties;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using static Pelvira.Util;

namespace PeldeNor.wpfUI.Views
{
	/// <summary>
	/// Логика взаимодействия для AnimationDialog.xaml
	/// </summary>
	public partial class AnimationDialog : McWindow
	{
		public AnimationDialog(IntPtr parentWindowHandle, AnimationDialog_ViewModel dialogViewModel)
		{
			InitializeComponent();
			this.SpecialCloseBehaviorEnabled = false;
			// Hit testing stays off until ContentRendered, so clicks arriving before the first
			// render do not reach half-built content.
			this.IsHitTestVisible = false;

			this.ContentRendered += AnimationDialog_ContentRendered;
			this.Loaded += CommonWindow_Loaded;

			m_DialogViewModel = dialogViewModel;
			this.DataContext = m_DialogViewModel;

			if (m_DialogViewModel != null)
			{
				m_DialogViewModel.On_Dialog_DisplayExtended_Changed += On_Dialog_DisplayExtended_Changed;
				m_DialogViewModel.On_PropertySourceForPanel_Changed += On_PropertySourceForPanel_Changed;

				// чтение элементов в регистре
				RegStorage reg = GetRegStorage();
				if (reg != null)
				{
					// видео проигрыватель
					m_DialogViewModel.PlayerSettings_ReadFromRegistry(reg);
				}
			}

			// привязка окна к AutoCAD-у
			new WindowInteropHelper(this).Owner = parentWindowHandle;

			this.AvailableObjectsGrid.MouseMove += AvailableObjectsGrid_MouseMove;
			this.AvailableObjectsGrid.MouseLeave += AvailableObjectsGrid_MouseLeave;

			this.Dispatcher.UnhandledException += Dispatcher_UnhandledException;

			// события обработки закрытия окна крестиком
			this.Loaded += AnimationDialog_Loaded;
			this.Closing += AnimationDialog_Closing;

			// общая обработка левой кнопки мыши
			this.AddHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(this.AnimationDialog_MouseLeftButtonDown), true);

			// просмотр воспроизведения анимации
			this.SimpleView_PlayerSlider.MouseMove += SimpleView_PlayerSlider_MouseMove;
		}

		#region Свойства

		/// <summary>
		/// Tracks the tree item under the mouse in the available-objects grid. Setting it clears
		/// the flag on the previous node's view model and sets it on the new one, so at most one
		/// node is flagged at a time; setting the same item again does nothing.
		/// </summary>
		TreeViewItem MouseDirectlyOver_NotIncl_TreeViewItem
		{
			get 
			{ 
				return m_MouseDirectlyOver_NotIncl_TreeViewItem; 
			}
			set 
			{
				if (value != m_MouseDirectlyOver_NotIncl_TreeViewItem)
				{
					if (m_MouseDirectlyOver_NotIncl_TreeViewItem != null) // был узелок
					{
						AnimationTreeNodeViewModel oldNode = m_MouseDirectlyOver_NotIncl_TreeViewItem.DataContext as AnimationTreeNodeViewModel;
						if (oldNode != null)
						{
							if (oldNode.IsMouseDirectlyOver_NotInclInAnim)
							{
								oldNode.IsMouseDirectlyOver_NotInclInAnim = false;
							}
						}
					}

					m_MouseDirectlyOver_NotIncl_TreeViewItem = value;

					if (m_MouseDirectlyOver_NotIncl_TreeViewItem != null) // задали узелок
					{
						AnimationTreeNodeViewModel newNode = m_MouseDirectlyOver_NotIncl_TreeViewItem.DataContext as AnimationTreeNodeViewModel;
						if (newNode != null)
						{
							if (!newNode.IsMouseDirectlyOver_NotInclInAnim)
							{
								newNode.IsMouseDirectlyOver_NotInclInAnim = true;
							}
						}
					}
				}
			}
		}

		public AnimationDialog_ViewModel DialogViewModel
		{
			get { return m_DialogViewModel; }
		}
		#endregion

		#region Переопределения

		/// <summary>
		/// Only position and size are persisted by the base window; the layout mode, extended
		/// height and column widths are stored separately in the registry on Closing.
		/// </summary>
		protected override WindowPersistedParameters PersistedParameters
		{
			get { return WindowPersistedParameters.Position | WindowPersistedParameters.Size; }
		}

		protected override wmHostKeepFocus HostKeepFocusMessage
		{
			get { return wmHostKeepFocus.MouseWheel; }
		}

		/// <summary>
		/// Младшее слово значения
		/// </summary>
		int LOWORD(int n) 
		{
			return n & 0xffff;
		}

		protected override IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				// 163 - двойной щелчок на элементе WM_NCLBUTTONDBLCLK
				case 163:	// левая кнопка мыши
				{
					// активируем кнопку
					btnSimpleExtendedView_Click();
					handled = true;

					break;
				}
				// WM_SYSCOMMAND (274). The low four bits of wParam are used by the system, so the
				// command is masked with 0xfff0 before the compare; SC_KEYMENU is the F10/Alt menu
				// activation and is swallowed so the dialog does not open a system menu.
				case 274: // WM_SYSCOMMMAND
				{
					// LOWORD(wParam) & 0xfff0 - маска для вытаскивания WM_SYSCOMMAND команды
					int sysCmd = LOWORD(wParam.ToInt32()) & 0xfff0;

					// SC_KEYMENU - псевдоклавиша F10, неегативное действие блокируем
					handled = (sysCmd == SC_KEYMENU);
					break;
				}
			}

			// Base still receives the message with handled already set, so the base class can see
			// that this dialog consumed it.
			return base.WndProc(hWnd, msg, wParam, lParam, ref handled);
		}

		/// <summary>
		/// Закрытие диалога
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Closing by the title bar or Alt+F4 runs the same save-changes prompt as the Cancel
			// button, but with bExecuteClose false because a close is already in progress;
			// choosing Cancel in the prompt cancels the close.
			bool bCancelClosing = false;
			if (!m_bClosePromptDone)
			{
				CancelCloseDialog(false, out bCancelClosing);
			}
			m_bClosePromptDone = false;

			if (bCancelClosing)
			{
				e.Cancel = true;
				return;
			}

			// вызов базового метода
			base.OnClosing(e);
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// проверка на динамический просмотр анимации

			bool bIsExtendedView = true;
			if (m_DialogViewModel != null)
			{
				// просмотр свернут
				bIsExtendedView = m_DialogViewModel.Dialog_DisplayExtended;
			}

			// клавиша Escape
			if (Key.Escape == e.Key)
			{
				// перетаскивание элемента?
				// была клавиша нажата на одной из панелей
				if (m_DialogViewModel != null && m_DialogViewModel.IsDraggingElement)
				{
					// отменяем
					m_DialogViewModel.IsDraggingElement = false;
					e.Handled = true;
					return;
				}
			}// alt+g - прыжок в скошку ввода параметра (время воспроизведение)
			else if ((156 == (int)e.Key && Key.G == e.SystemKey) &&
					 (e.KeyboardDevice != null &&
					 ((e.KeyboardDevice.Modifiers) & ModifierKeys.Alt) == ModifierKeys.Alt)
					)
			{
				TextBox textBox = Keyboard.FocusedElement as TextBox;
				if (textBox != null)
				{
					// явный вызов обновления привязки (TwoWay)
					BindingExpression be = textBox.GetBindingExpression(TextBox.TextProperty);
					if (be == null)
					{
						// A TextBox inside an editable ComboBox template has no own binding; the
						// ComboBox Text binding is used instead.
						FrameworkElement parentTextBox = textBox.TemplatedParent as FrameworkElement;
						if (parentTextBox != null && parentTextBox is ComboBox)
						{
							be = parentTextBox.GetBindingExpression(ComboBox.TextProperty);
						}
					}

					if (be != null)
					{
						// UpdateSource commits a half-typed value in the focused box to the source
						// before focus moves.
						be.UpdateSource();
					}
				}

				if (bIsExtendedView)
				{
					if (this.ExtView_TextBox_CurrPlayerPos != null)
					{
						this.ExtView_TextBox_CurrPlayerPos.Focus();
					}
				}
				else
				{
					if (this.SimpleView_TextBox_CurrPlayerPos != null)
					{
						this.SimpleView_TextBox_CurrPlayerPos.Focus();
					}
				}
			}// клавиша пробел
			else if ((Key.Space == e.Key) || (156 == (int)e.Key && Key.Space == e.SystemKey))
			{
				// Alt нажат
				if (((ModifierKeys.Alt) & System.Windows.Input.Keyboard.Modifiers) == ModifierKeys.Alt)
				{
					if (bIsExtendedView && this.AnimationItemsControl != null)
					{
						this.AnimationItemsControl.ExpandCollapseSelectedItem();
						e.Handled = true;
						return;
					}
				}
			}// переход между трэками openGL-анимации
			else if (156 == (int)e.Key && (Key.Up == e.SystemKey || Key.Down == e.SystemKey))
			{
				if (((ModifierKeys.Alt) & System.Windows.Input.Keyboard.Modifiers) == ModifierKeys.Alt)
				{
					if (bIsExtendedView &&
						this.AnimationItemsControl != null &&
						AnimationItemsControl.SelectPropertyTrack(Key.Up == e.SystemKey))
					{
						e.Handled = true;
						return;
					}
				}
			}

			base.OnPreviewKeyDown(e);
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);

			// отмена перетаскивания при покидании окна мышкой
			DragDropAnimationItem_Cancel();
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			// отмена перетаскивания при освобождении левой кнопки мыши
			DragDropAnimationItem_Cancel();
		}

		#endregion

		#region Обработчики событий

		private void SimpleView_PlayerSlider_MouseMove(object sender, MouseEventArgs e)
		{
			// проверяем на корректность данных
			if (m_DialogViewModel == null)
			{
				return;
			}

			// только режим вверх/вниз
			if (m_DialogViewModel.Dialog_DisplayExtended)
			{
				return;
			}

			// сам слайдер
			Slider slider = sender as Slider;
			if (slider == null)
			{
				return;
			}

			// положение мышки на слайдере
			Point mousePos = e.GetPosition(slider);

			// дельта для вычисления отображаемого фрагмента
			double mouseOverValue = mousePos.X / slider.ActualWidth;         // допустимые значения: 0 - 1

			if (FLT(mouseOverValue, 0))                                      // корректируем позицию на всякий случай
				mouseOverValue = 0.0;
			if (FGT(mouseOverValue, 1.0))
				mouseOverValue = 1.0;

			// положение скроллера на слайдере
			double playerPositionAsSeconds = mouseOverValue * (m_DialogViewModel.SelectedAnimationDuration.TotalSeconds);

			// округление с учетом отбрасывания цифр после запятой
			if (m_DialogViewModel.SecondsValue_DigitsAfterPoint >= 0)
			{
				playerPositionAsSeconds = Math.Round(playerPositionAsSeconds, m_DialogViewModel.SecondsValue_DigitsAfterPoint);
			}

			TimeSpan playerPosition = TimeSpan.FromSeconds(playerPositionAsSeconds);

			// текст подсказки
			SliderAssist.SetMouseOverPosText(slider, AnimationUtils.ConvertTimeSpanToString(playerPosition));
			
			// положение подсказки на слайдере
			SliderAssist.SetMouseOverPos(slider, mouseOverValue);

			// переключение скроллера анимации
			if (e.LeftButton == MouseButtonState.Pressed && m_DialogViewModel.IsAnimationPlayStarted == false)
			{
				// изменение позиции скроллера анимации
				m_DialogViewModel.SelectedAnimation_PlayerPosition = playerPosition;
			}
		}

		private void AnimationDialog_Closing(object sender, CancelEventArgs e)
		{
			RegStorage regStorage = GetRegStorage();
			if (regStorage != null)
			{
				// видим расширенный просмотр анимации?
				bool bIsExtendedView = true;
				if (m_DialogViewModel != null)
				{
					// просмотр свернут?
					bIsExtendedView = m_DialogViewModel.Dialog_DisplayExtended;
				}

				// просмотр анимации
				AnimationUtils.WriteToReg(regStorage, _sRegKey_IsExtView, bIsExtendedView);

				// высота
				AnimationUtils.WriteToReg(regStorage, _sRegKey_ExtViewHeight, m_Dialog_ExtendedViewHeight);

				if (this.AvailableObjColumnDef != null)
				{
					// столбец "Доступные объекты"
					AnimationUtils.WriteToReg(regStorage, _sRegKey_AvailableObjsColumnDefWidth, this.AvailableObjColumnDef.ActualWidth);
				}

				if (this.PropsPanelColumnDef != null)
				{
					// столбец "Измеряемый параметр"
					AnimationUtils.WriteToReg(regStorage, _sRegKey_PropsPanelColumnDefWidth, this.PropsPanelColumnDef.ActualWidth);
				}

				// анимируемые объекты - первый столбец шириной DisplayName
				double displPropWidth;
				if (this.AnimationItemsControl != null &&
					this.AnimationItemsControl.Get_DisplayName_ColumnWidth(out displPropWidth))
				{
					AnimationUtils.WriteToReg(regStorage, _sRegKey_AnimItemsControl_DisplayNameColumnDefWidth, displPropWidth);
				}
			}
		}

		private void AnimationDialog_Loaded(object sender, RoutedEventArgs e)
		{
			#region Считывание свойств с ранения пользователя

			if (AvailableObj_Name_TreeView != null &&
				AvailableObj_Name_TreeView.Template != null)
			{
				// левый TreeView со сразу заголовком и контентом
				m_AvailableObj_Name_TreeScrollViewer = AvailableObj_Name_TreeView.Template.FindName("TreeScrollViewer", AvailableObj_Name_TreeView) as ScrollViewer;
				if (m_AvailableObj_Name_TreeScrollViewer != null)
				{
					// отменяем горизонтальную прокрутку
					m_AvailableObj_Name_TreeScrollViewer.CanContentScroll = false;

					m_AvailableObj_Name_TreeScrollViewer.ScrollChanged += AvailableObj_Name_ScrollViewer_ScrollChanged;
					m_AvailableObj_Name_TreeScrollViewer.Loaded += AvailableObj_Name_ScrollViewer_Loaded; // уже загружен
					m_AvailableObj_Name_TreeScrollViewer.SizeChanged += AvailableObj_Name_ScrollViewer_SizeChanged;
				}
			}

			if (AvailableObj_AddBtn_TreeView != null &&
				AvailableObj_AddBtn_TreeView.Template != null)
			{
				// правый TreeView с кнопками
				m_AvailableObj_AddBtn_TreeScrollViewer = AvailableObj_AddBtn_TreeView.Template.FindName("TreeScrollViewer", AvailableObj_AddBtn_TreeView) as ScrollViewer;
				if (m_AvailableObj_AddBtn_TreeScrollViewer != null)
				{
					// отменяем горизонтальную прокрутку
					m_AvailableObj_AddBtn_TreeScrollViewer.CanContentScroll = false;

					m_AvailableObj_AddBtn_TreeScrollViewer.ScrollChanged += AvailableObj_AddBtn_ScrollViewer_ScrollChanged;
				}
			}

			// режим просмотра анимации
			bool bIsExtendedView = true;

			// чтение последних значений
			RegStorage regStorage = GetRegStorage();
			if (regStorage != null)
			{
				string szRegValue;

				if (AnimationUtils.ReadFromReg(regStorage, _sRegKey_IsExtView, out szRegValue))
				{
					if (!string.IsNullOrEmpty(szRegValue))
					{
						try
						{
							bIsExtendedView = Convert.ToBoolean(szRegValue);
						}
						catch
						{ }
					}
				}

				// высота
				if (AnimationUtils.ReadFromReg(regStorage, _sRegKey_ExtViewHeight, out szRegValue))
				{
					if (!string.IsNullOrEmpty(szRegValue))
					{
						// A stored extended height is accepted only when above the minimum height
						// (300); smaller, zero or unparsable values keep the default.
						double dbRegValue = m_Dialog_ExtendedViewMinHeight;
						if (AnimationUtils.ConvertToDouble(szRegValue, out dbRegValue) &&
							FGT(dbRegValue, 0) && FGT(dbRegValue, m_Dialog_ExtendedViewMinHeight))
						{
							m_Dialog_ExtendedViewHeight = dbRegValue;
						}
					}
				}

				// ширина столбца "Доступные объекты"
				if (this.AvailableObjColumnDef != null &&
					AnimationUtils.ReadFromReg(regStorage, _sRegKey_AvailableObjsColumnDefWidth, out szRegValue))
				{
					if (!string.IsNullOrEmpty(szRegValue))
					{
						double dbRegValue = 0.0;
						if (AnimationUtils.ConvertToDouble(szRegValue, out dbRegValue))
						{
							double dbMinWidth = 0.0;
							if (!double.IsNaN(this.AvailableObjColumnDef.MinWidth) &&
								!double.IsInfinity(this.AvailableObjColumnDef.MinWidth) &&
								FGT(this.AvailableObjColumnDef.MinWidth, 0.0))
							{
								dbMinWidth = this.AvailableObjColumnDef.MinWidth;
							}

							// Clamp the stored width into [MinWidth, MaxWidth], ignoring NaN,
							// infinite or non-positive limits, then cap at 30 % of the dialog
							// width. Example: stored 400 in a 900 wide dialog becomes 270.
							if (FLT(dbRegValue, dbMinWidth))
							{
								dbRegValue = this.AvailableObjColumnDef.MinWidth;
							}

							if (!double.IsNaN(this.AvailableObjColumnDef.MaxWidth) &&
								!double.IsInfinity(this.AvailableObjColumnDef.MaxWidth) &&
								FGT(this.AvailableObjColumnDef.MaxWidth, 0.0) &&
								FGT(dbRegValue, this.AvailableObjColumnDef.MaxWidth))
							{
								dbRegValue = this.AvailableObjColumnDef.MaxWidth;
							}

							// 30 процентов от ширины диалога
							double dMaxAllowedWidth = 0.30 * this.ActualWidth;
							if (FGT(dbRegValue, dMaxAllowedWidth))
							{
								dbRegValue = dMaxAllowedWidth;
							}

							this.AvailableObjColumnDef.Width = new GridLength(dbRegValue);
						}
					}
				}

				// ширина столбца "Измеряемый параметр"
				if (this.PropsPanelColumnDef != null &&
					AnimationUtils.ReadFromReg(regStorage, _sRegKey_PropsPanelColumnDefWidth, out szRegValue))
				{
					if (!string.IsNullOrEmpty(szRegValue))
					{
						double dbRegValue = 0.0;
						if (AnimationUtils.ConvertToDouble(szRegValue, out dbRegValue))
						{
							double dbMinWidth = 0.0;
							if (!double.IsNaN(this.PropsPanelColumnDef.MinWidth) &&
								!double.IsInfinity(this.PropsPanelColumnDef.MinWidth) &&
								FGT(this.PropsPanelColumnDef.MinWidth, 0.0))
							{
								dbMinWidth = this.PropsPanelColumnDef.MinWidth;
							}

							if (FLT(dbRegValue, dbMinWidth))
							{
								dbRegValue = this.PropsPanelColumnDef.MinWidth;
							}

							if (!double.IsNaN(this.PropsPanelColumnDef.MaxWidth) &&
								!double.IsInfinity(this.PropsPanelColumnDef.MaxWidth) &&
								FGT(this.PropsPanelColumnDef.MaxWidth, 0.0) &&
								FGT(dbRegValue, this.PropsPanelColumnDef.MaxWidth))
							{
								dbRegValue = this.PropsPanelColumnDef.MaxWidth;
							}

							// Unlike the left column, this one has no cap relative to the dialog
							// width.
							this.PropsPanelColumnDef.Width = new GridLength(dbRegValue);
						}
					}
				}

				// список анимируемых объектов
				// первый столбец шириной DisplayName
				if (this.AnimationItemsControl != null &&
					AnimationUtils.ReadFromReg(regStorage, _sRegKey_AnimItemsControl_DisplayNameColumnDefWidth, out szRegValue))
				{
					if (!string.IsNullOrEmpty(szRegValue))
					{
						double dbRegValue = 0.0;
						if (AnimationUtils.ConvertToDouble(szRegValue, out dbRegValue))
						{
							this.AnimationItemsControl.Set_DisplayName_ColumnWidth(dbRegValue);
						}
					}
				}
			}

			if (m_DialogViewModel != null)
			{
				// устанавливаем режим
				m_DialogViewModel.Dialog_DisplayExtended = bIsExtendedView;
			}

			#endregion
		}

		/// <summary>
		/// Отмена перемещения свойства анимации в панель свойств
		/// при покидании диалога или при отпускании левой кнопки мышки
		/// (из устаревшего ViewIndependendMouseLeftButtonUp())
		/// </summary>
		void DragDropAnimationItem_Cancel()
		{
			if (m_DialogViewModel == null)
			{
				return;
			}

			// было перетаскивание?
			if (!m_DialogViewModel.IsDraggingElement)
			{
				return;
			}

			if (m_DialogViewModel.AnimationSelectedItem != null)
			{
				m_DialogViewModel.AnimationSelectedItem.DragDrop_Cancel();
			}

			m_DialogViewModel.IsDraggingElement = false;
		}

		private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			Logger.LogError(e.Exception);
		}

		private void AnimationDialog_ContentRendered(object sender, EventArgs e)
		{
			// Enables input after the first render; pairs with IsHitTestVisible = false in the
			// constructor.
			this.IsHitTestVisible = true;
			this.Focus();
		}

		/// <summary>
		/// The name tree is the master: its scroll or resize keeps the button tree, whose scrollbar
		/// is hidden, aligned row for row. FNE checks stop the two ScrollChanged handlers from
		/// echoing each other endlessly.
		/// </summary>
		void AvailableObj_Name_ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// высота
			SyncAvailablObjScrollViewersHeight();

			if (m_AvailableObj_AddBtn_TreeScrollViewer != null && 
				FNE(m_AvailableObj_AddBtn_TreeScrollViewer.VerticalOffset, e.VerticalOffset))
			{
				// прокрутка по вертикали
				m_AvailableObj_AddBtn_TreeScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
			}
		}

		private void AvailableObj_Name_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
		{
			// высота
			SyncAvailablObjScrollViewersHeight();
		}

		private void AvailableObj_Name_ScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// высота
			SyncAvailablObjScrollViewersHeight();
		}

		/// <summary>
		/// Синхронизация высоты для скроллеров
		/// для AvailableObj_AddBtn_TreeView и AvailableObj_Name_TreeView
		/// </summary>
		void SyncAvailablObjScrollViewersHeight()
		{
			if (m_AvailableObj_Name_TreeScrollViewer == null || m_AvailableObj_AddBtn_TreeScrollViewer == null)
			{
				return;
			}

			// выравниваем высоту области отображения
			if (FNE(m_AvailableObj_AddBtn_TreeScrollViewer.Height, m_AvailableObj_Name_TreeScrollViewer.ViewportHeight))
			{
				// The button tree is sized to the name tree viewport, so its own scrollbar state
				// matches and offsets can be copied directly.
				m_AvailableObj_AddBtn_TreeScrollViewer.Height = m_AvailableObj_Name_TreeScrollViewer.ViewportHeight;

				// выравниваем высоту прокрутки
				m_AvailableObj_AddBtn_TreeScrollViewer.ScrollToVerticalOffset(m_AvailableObj_Name_TreeScrollViewer.VerticalOffset);
			}
		}

		void AvailableObj_AddBtn_ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (m_AvailableObj_Name_TreeScrollViewer != null &&
				FNE(m_AvailableObj_Name_TreeScrollViewer.VerticalOffset, e.VerticalOffset))
			{
				// прокрутка по вертикали
				m_AvailableObj_Name_TreeScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
			}
		}

		private void On_PropertySourceForPanel_Changed(object sender, EventArgs e)
		{
			// проверяем на корректность данных
			if (m_DialogViewModel == null)
			{
				return;
			}

			// анимируемый объект со свойством уже есть в панели свойств?
			if (m_DialogViewModel.Selected_InclInAnim_Property == null)
			{
				// оставляем без изменения
				return;
			}

			// установить фокус на TextBox панели свойств
			this.Dispatcher.BeginInvoke((Action)(() =>
			{
				// есть контент
				if (this.PropsPanelContentPresenter == null)
				{
					return;
				}

				// обновление компоновки перед попыткой установки фокуса ввода
				this.PropsPanelContentPresenter.UpdateLayout();

				// все TextBox у ContentPresenter-а
				TextBox tb = this.PropsPanelContentPresenter.FindVisualChild<TextBox>();
				if (tb != null)
				{
					// Set the Keyboard focus on the TextBox of the newly added tab content
					tb.Focus();
				}
			}));
		}

		void On_Dialog_DisplayExtended_Changed(object sender, EventArgs e)
		{
			// режим просмотра анимации
			bool bIsExtendedView = true;
			if (m_DialogViewModel != null)
			{
				bIsExtendedView = m_DialogViewModel.Dialog_DisplayExtended;
			}

			DialogDisplayExtended(bIsExtendedView);
		}

		private void AppCommandSave_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// CanExecute defaults to false and is handled here, so Save/Undo/Redo stay disabled
			// while the view model or its command is missing.
			e.CanExecute = false;
			e.Handled = true;

			if (m_DialogViewModel == null)
			{
				return;
			}

			if (m_DialogViewModel.Command_Save == null)
			{
				return;
			}

			// проверка вызова
			e.CanExecute = m_DialogViewModel.Command_Save.CanExecute(null);
		}

		private void AppCommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (m_DialogViewModel == null)
			{
				return;
			}

			if (m_DialogViewModel.Command_Save == null)
			{
				return;
			}

			e.Handled = true;
			m_DialogViewModel.Command_Save.Execute(null);
		}

		private void AppCommandUndo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			e.Handled = true;

			if (m_DialogViewModel == null)
			{
				return;
			}

			if (m_DialogViewModel.Command_Undo == null)
			{
				return;
			}

			// проверка вызова
			e.CanExecute = m_DialogViewModel.Command_Undo.CanExecute(null);
		}

		private void AppCommandUndo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (m_DialogViewModel == null)
			{
				return;
			}

			if (m_DialogViewModel.Command_Undo == null)
			{
				return;
			}

			e.Handled = true;
			m_DialogViewModel.Command_Undo.Execute(null);
		}

		private void AppCommandRedo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			e.Handled = true;

			if (m_DialogViewModel == null)
			{
				return;
			}

			if (m_DialogViewModel.Command_Redo == null)
			{
				return;
			}

			// проверка вызова
			e.CanExecute = m_DialogViewModel.Command_Redo.CanExecute(null);
		}

		private void AppCommandRedo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (m_DialogViewModel == null)
			{
				return;
			}

			if (m_DialogViewModel.Command_Redo == null)
			{
				return;
			}

			e.Handled = true;
			m_DialogViewModel.Command_Redo.Execute(null);
		}

		/// <summary>
		/// Изменение компоновки диалога
		/// </summary>
		void DialogDisplayExtended(bool bExtended)
		{
			// расширенный просмотр
			if (bExtended)
			{
				// Extended: manual sizing with the stored height and a 300 minimum. Compact: the
				// minimum is dropped first so SizeToContent can shrink the window to the compact
				// strip.
				this.SizeToContent = System.Windows.SizeToContent.Manual;

				this.MinHeight = m_Dialog_ExtendedViewMinHeight;
				this.Height = this.m_Dialog_ExtendedViewHeight;
			}
			// свернутый просмотр
			else
			{
				this.MinHeight = 0.0;
				this.SizeToContent = SizeToContent.Height;
			}
		}

		private void btnDialogOk_Click(object sender, RoutedEventArgs e)
		{
			// если выполняется запись видео, то сразу отмена
			if (m_DialogViewModel != null && m_DialogViewModel.IsVideoRecording)
			{
				return;
			}

			WindowAttached.SetIsClosedByOKButton(this, true);

			// DialogResult may only be set on a window shown modally; a modeless dialog is closed
			// directly instead, also while another window holds the thread modal.
			if (ComponentDispatcher.IsThreadModal)
			{
				try
				{
					this.DialogResult = true;
				}
				catch (InvalidOperationException)
				{
					Close();
				}
			}
			else
			{
				Close();
			}
		}

		private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
		{
			bool bCancelClosing;
			CancelCloseDialog(true, out bCancelClosing);
		}

		/// <summary>
		/// Функция содержит код, необходимый для закрытия диалога, 
		/// когда остуствуют элементы управления окном.
		/// (например, при нажатии клавиши Escape)
		/// </summary>
		public void CancelCloseDialog(bool bExecuteClose, out bool bCancelClosing)
		{
			// отмена
			bCancelClosing = false;

			if (m_DialogViewModel != null)
			{
				// были изменения
				if (m_DialogViewModel.HasChanges)
				{
					string caption = Strings.Animation; // "Анимация";
					string messageBoxText = Strings.SaveChangesQuestion; // "Вы хотите сохранить внесенные изменения?";
					var button = MessageBoxButton.YesNoCancel;
					var icon = MessageBoxImage.Question;
					// определение вывода сообщения
					MessageBoxResult result = MessageBox.Show(messageBoxText, caption, button, icon, MessageBoxResult.Cancel);

					// определение действия на результат 
					if (result == MessageBoxResult.Cancel) // Отмена закрытия окна
					{
						bCancelClosing = true;
						return;
					}
					else if (result == MessageBoxResult.Yes) // сохранение изменений
					{
						m_DialogViewModel.SaveAnimationDataToDocument();
					}
				}
			}

			if (bExecuteClose)
			{
				m_bClosePromptDone = true;
				if (ComponentDispatcher.IsThreadModal)
				{
					try
					{
						DialogResult = false;
					}
					catch (InvalidOperationException)
					{
						Close();
					}
				}
				else
				{
					Close();
				}
			}
		}

		/// <summary>
		/// Реализация переключения. Делаем аналогично PropertyValueExtended_Click
		/// </summary>
		public void btnSimpleExtendedView_Click()
		{
			if (m_DialogViewModel == null)
			{
				return;
			}

			// сначала сохранить размер
			if (m_DialogViewModel.Dialog_DisplayExtended)
			{
				m_Dialog_ExtendedViewMinHeight = this.MinHeight;
				this.m_Dialog_ExtendedViewHeight = this.Height;
			}

			// переключение
			m_DialogViewModel.Dialog_DisplayExtended = !m_DialogViewModel.Dialog_DisplayExtended;
		}

		/// <summary>
		/// Вызов диалога настроек проигрывателя
		/// </summary>
		public void btnSettings_Click()
		{
			if (m_DialogViewModel == null)
			{
				return;
			}

			// родительское окно
			IntPtr hwnd = IntPtr.Zero;
			var interop = new WindowInteropHelper(this);
			if (interop != null)
				hwnd = interop.Handle;

			// вызов диалога
			bool bDialog_Ok = m_DialogViewModel.ShowPlayerSettingsDialog(hwnd);
			if (bDialog_Ok)
			{
				// обновление настроек проигрывателя
				RegStorage regStorage = GetRegStorage();
				if (regStorage != null)
				{
					m_DialogViewModel.PlayerSettings_WriteToRegistry(regStorage);
				}
			}
		}

		private void AvailableObjectsGrid_MouseLeave(object sender, MouseEventArgs e)
		{
			// об. объект
			this.MouseDirectlyOver_NotIncl_TreeViewItem = null;
		}

		private void AvailableObjectsGrid_MouseMove(object sender, MouseEventArgs e)
		{
			// если нет уже подсветки
			if (this.AvailableObjectsGrid == null)
			{
				return;
			}

			// положение мышки
			Point mousePoint = e.GetPosition(this.AvailableObjectsGrid);

			TreeViewItem overTreeViewItem = null;

			// определение визуального объекта под мышью
			IInputElement hitResult = this.AvailableObjectsGrid.InputHitTest(mousePoint);
			if (hitResult is TreeViewItem)
			{
				overTreeViewItem = hitResult as TreeViewItem;
			}
			else if (hitResult != null)
			{
				var dp = hitResult as DependencyObject;
				if (dp != null)
				{
					// The hit element is usually a part of the item template, so the tree item is
					// found by walking up the visual tree.
					overTreeViewItem = dp.FindVisualParent<TreeViewItem>();
				}
			}

			// об. объект
			this.MouseDirectlyOver_NotIncl_TreeViewItem = overTreeViewItem;
		}

		private void AnimationDialog_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			// через визуальное дерево получение TreeViewItem
			TreeViewItem hitted_TreeViewItem = e.OriginalSource as TreeViewItem;
			if (hitted_TreeViewItem == null)
			{
				var dp = e.OriginalSource as DependencyObject;
				if (dp != null)
				{
					hitted_TreeViewItem = dp.FindVisualParent<TreeViewItem>();
				}
			}

			// был TreeViewItem
			if (hitted_TreeViewItem != null)
			{
				// TreeViewItem был для анимируемого свойства?
				AnimationProperty_ViewModel propNode = hitted_TreeViewItem.DataContext as AnimationProperty_ViewModel;
				if (propNode != null)
				{
					AnimationObjectProperty prop = propNode.GetProperty();
					if (prop != null)
					{
						// движение объекта-владельца свойства
						prop.HighlightOwnerObject(true);
					}
				}

				// TreeViewItem был для объекта?
				AnimationObject_ViewModel objNode = hitted_TreeViewItem.DataContext as AnimationObject_ViewModel;
				if (objNode != null)
				{
					AnimationObjectWrap objWrap = objNode.ObjectWrap;
					if (objWrap != null)
					{
						objWrap.HighlightObject(true);
					}
				}
			}
		}

		private void SelectColorButton_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button == null)
			{
				return;
			}

			var propVm = button.DataContext as PanelProperty_ViewModel;
			if (propVm == null)
			{
				return;
			}

			if (propVm.IsReadOnly)
			{
				return;
			}

			// значение
			object propVal = propVm.Value;
			// Only System.Drawing.Color values open the colour dialog; other value types and
			// read-only properties ignore the button.
			if (propVal is System.Drawing.Color)
			{
				// цвет
				System.Drawing.Color color = (System.Drawing.Color)propVal;

				// выбор цвета стандартным диалогом текущего стиля
				McStyle currentStyle = McObjectManager.CurrentStyle;
				if (currentStyle != null)
				{
					propVm.Value = currentStyle.ShowNativeColorDialog(color, new WindowInteropHelper(this).Handle);
				}
			}
		}

		private void SetCameraPosition_ButtonClick(object sender, RoutedEventArgs e)
		{
			// проверка на корректность
			if (m_DialogViewModel == null)
			{
				return;
			}

			// текущее положение камеры задается во вью-модели анимации
			m_DialogViewModel.SetCurrentCameraPosToAnimation();
		}

		/// <summary>
		/// Button Click
		/// </summary>
		private void SetAssemblySchemeTransition_ButtonClick(object sender, RoutedEventArgs e)
		{
			// проверка на корректность
			if (m_DialogViewModel == null)
			{
				return;
			}

			// перемещение узлов
			m_DialogViewModel.Async_SelectTranslation();
		}

		/// <summary>
		/// Button Click
		/// </summary>
		private void SetAssemblySchemeRotation_ButtonClick(object sender, RoutedEventArgs e)
		{
			// проверка на корректность
			if (m_DialogViewModel == null)
			{
				return;
			}

			// поворот узлов
			m_DialogViewModel.Async_SelectRotation();
		}


		#endregion // Обработчики событий

		#region Методы
		/// <summary>
		/// A new RegStorage under HKCU is created on every call, at the module path plus
		/// "\AnimationDialog"; all layout and player settings share this key.
		/// </summary>
		public RegStorage GetRegStorage()
		{
			System.Text.StringBuilder sbRegPath = new System.Text.StringBuilder();
			sbRegPath.Append(AnimationUtils.RegGetModulePath());
			sbRegPath.Append("\\AnimationDialog");

			return new RegStorage(sbRegPath.ToString(), RegistryHive.CurrentUser);
		}

		private void PropsPanelItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			ListBoxItem item = sender as ListBoxItem;
			if (item == null)
			{
				return;
			}

			// listBox
			ListBox listBoxView = item.FindVisualParent<ListBox>();
			if (listBoxView == null)
			{
				return;
			}

			// scroll-линейка
			ScrollViewer scrollViewer = item.FindVisualParent<ScrollViewer>();
			if (scrollViewer == null)
			{
				return;
			}

			// если сам ListBox со скроллом, то ничего не скусываем
			if (scrollViewer.CanContentScroll)
			{
				return;
			}

			// скушали
			e.Handled = true;

			// позиция верхнего левого угла
			Point topLeftPoint = item.TranslatePoint(new Point(0, 0), listBoxView);

			// позиция левого нижнего угла
			Point bottomLeftPoint = topLeftPoint;
			bottomLeftPoint.Y += item.ActualHeight;

			// за верхней границей или ниже нижней границы
			if (FLT(topLeftPoint.Y, scrollViewer.VerticalOffset))
			{
				scrollViewer.ScrollToVerticalOffset(topLeftPoint.Y);
			}
			else if (FGT(bottomLeftPoint.Y, scrollViewer.VerticalOffset + scrollViewer.ViewportHeight))
			{
				scrollViewer.ScrollToVerticalOffset(bottomLeftPoint.Y - scrollViewer.ViewportHeight);
			}
		}

		#endregion

		#region Переменные-члены

		double m_Dialog_ExtendedViewHeight = 300;     // высота окна в режиме расширенного просмотра

		TreeViewItem m_MouseDirectlyOver_NotIncl_TreeViewItem;

		// the save-changes prompt has already run for the close in progress
		bool m_bClosePromptDone;

		// TreeView с кнопками добавления свойств в анимацию
		ScrollViewer m_AvailableObj_AddBtn_TreeScrollViewer;

		// TreeView с поиском и отображением анимации
		ScrollViewer m_AvailableObj_Name_TreeScrollViewer;

		// ViewModel ылемента управления
		AnimationDialog_ViewModel m_DialogViewModel;

		// системные константы для определения нажатия псевдоклавиши F10
		const int SC_KEYMENU = 0xF100;
		const int WM_SYSCOMMAND = 0x0112;
		const int WM_NCLBUTTONDBLCLK = 0x00a3; // двойной щелчок на элементе

		#endregion

		#region статические члены

		// Название ключей в регистре для считывания инвалюта
		static private string _sRegKey_PropsPanelColumnDefWidth = "PropsPanelColumnDefWidth";
		static private string _sRegKey_AvailableObjsColumnDefWidth = "AvailableObjsColumnDefWidth";
		static private string _sRegKey_AnimItemsControl_DisplayNameColumnDefWidth = "AnimItemsControl_DisplayNameColumnDefWidth";

		// мин. высота диалога в режиме расширенного просмотра
		static double m_Dialog_ExtendedViewMinHeight = 300;

		static private string _sRegKey_ExtViewHeight = "ExtViewHeight";

		// режим просмотра данных
		static private string _sRegKey_IsExtView = "IsExtView";
		#endregion
	}
}
