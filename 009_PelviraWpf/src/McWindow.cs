using Pelvira.Wpf.AttachedProperties;
using Pelvira.Wpf.Extensions;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

namespace Pelvira.Wpf {

	/// <summary>
	/// <para>
	/// Многоразовый базовый класс WPF-окна Pelvira с интеграцией хост-платформы,
	/// параметров, сохраняемых между сеансами и поддержкой MVVM.
	/// </para>
	/// <para>
	/// Класс объединяет стандартное поведение (сохранение параметров,
	/// передача фокуса хост-платформе) с MVVM-инфраструктурой:
	/// отслеживает ошибки валидации через свойство <see cref="DataIsValid"/>
	/// и поддерживает команды контекстной справки (<see cref="HelpCommand"/>).
	/// </para>
	/// </summary>
	public class McWindow : Window {

		/// <summary>
		/// WM_HELP is the Win32 message a window receives when the user asks for context help, for
		/// example by pressing F1; WndProc routes it to the help command or help ID.
		/// </summary>
		protected static int WM_HELP = 0x0053;
		/// <summary>
		/// Custom message number the host sends to ask whether it should take keyboard focus back;
		/// the reply comes from HostKeepFocusMessage.
		/// </summary>
		protected static int WM_HOST_KEEP_FOCUS = 28929;

		/// <summary>
		/// Read-only key so that only this class can set DataIsValid; it is recomputed after every
		/// validation error event.
		/// </summary>
		private static readonly DependencyPropertyKey DataIsValidPropertyKey =
			DependencyProperty.RegisterReadOnly(
				nameof(DataIsValid), typeof(bool), typeof(McWindow), new PropertyMetadata(true));

		/// <summary>
		/// Private counter of outstanding validation errors, used to decide whether the window data
		/// is valid.
		/// </summary>
		private static readonly DependencyPropertyKey ValidationErrorCountPropertyKey =
			DependencyProperty.RegisterReadOnly(
				nameof(ValidationErrorCount), typeof(int), typeof(McWindow), new PropertyMetadata(0));

		/// <summary>
		/// Идентификатор свойства зависимости, определяющего признак корректности данных, привязанных к окну.
		/// Значение свойства устанавливается автоматически на основе отслеживания количества валидационных ошибок.
		/// </summary>
		public static readonly DependencyProperty DataIsValidProperty = DataIsValidPropertyKey.DependencyProperty;

		/// <summary>
		/// Идентификатор свойства зависимости, определяющего, что в данных, привязанных к окну, имеются ошибки валидации.
		/// </summary>
		public static readonly DependencyProperty HasValidationErrorsProperty =
			DependencyProperty.Register(
				nameof(HasValidationErrors), typeof(bool), typeof(McWindow), new PropertyMetadata(false));

		/// <summary>
		/// Идентификатор свойства зависимости, определяющего команду, выполняемую при запуске контекстной справки по окну. Стандартное значение равно null.
		/// </summary>
		public static readonly DependencyProperty HelpCommandProperty =
			DependencyProperty.Register(
				nameof(HelpCommand), typeof(ICommand), typeof(McWindow), new PropertyMetadata(null));

		/// <summary>
		/// Идентификатор свойства зависимости, определяющего параметр, передаваемый команде <see cref="HelpCommand">команды контекстной справки</see> при её выполнении. Стандартное значение равно null.
		/// </summary>
		public static readonly DependencyProperty HelpCommandParameterProperty =
			DependencyProperty.Register(
				nameof(HelpCommandParameter), typeof(object), typeof(McWindow), new PropertyMetadata(null));

		/// <summary>
		/// Идентификатор свойства зависимости, определяющего наименование контекстной справки по окну. Стандартное значение равно null.
		/// </summary>
		public static readonly DependencyProperty HelpIDProperty =
			DependencyProperty.Register(
				nameof(HelpID), typeof(string), typeof(McWindow), new PropertyMetadata(null));

		/// <summary>
		/// Идентификатор свойства зависимости, определяющего, что кнопка помощи в окне активна. Стандартное значение равно true.
		/// </summary>
		public static readonly DependencyProperty HelpEnabledProperty =
			DependencyProperty.Register(
				nameof(HelpEnabled), typeof(bool), typeof(McWindow), new PropertyMetadata(true));


		/// <summary>
		/// Идентификатор свойства зависимости, определяющего что окно будет закрываться по нажатию клавиш "ESC" или "ENTER",
		/// а текст в текстовых полях будет обновлять привязанные данные без отключения фокуса клавиатуры от поля.
		/// Значения свойства управляются присоединённым свойством <see cref="WindowAttached.SpecialCloseBehaviorEnabledProperty"/>, владельцем которого является 
		/// данный класс.
		/// </summary>
		public static readonly DependencyProperty SpecialCloseBehaviorEnabledProperty =
			WindowAttached.SpecialCloseBehaviorEnabledProperty.AddOwner(typeof(McWindow));

		/// <summary>
		/// Идентификатор свойства зависимости, определяющего количество не устранённых ошибок валидации данных в окне.
		/// </summary>
		public static readonly DependencyProperty ValidationErrorCountProperty = ValidationErrorCountPropertyKey.DependencyProperty;

		/// <summary>
		/// The reply WndProc gives to WM_HOST_KEEP_FOCUS. Ignore leaves the message unhandled,
		/// GiveFocusToPlatform returns 0 and KeepFocus returns 1.
		/// </summary>
		public enum wmHostKeepFocus {

			/// <summary>Это сообщение равносильно отсутствию сообщения</summary>
			Ignore,

			/// <summary>Платформа должна взять фокус на себя.</summary>
			GiveFocusToPlatform,

			/// <summary>Платформа не должна брать фокус на себя.</summary>
			KeepFocus,

			MouseWheel,

			WsrpBklHsFd,

			/// <summary>The window keeps the focus for everything: the reply of KeepFocus.</summary>
			All = KeepFocus
		}


		/// <summary>
		/// Конструктор класса <see cref="McWindow"/>. При вызове конструктора используются значения стандартных параметров,
		/// которые можно переопределить в отдельных классах, наследующих <see cref="McWindow"/>.
		/// </summary>
		public McWindow() {

			// Enabled by default; a derived class can turn it off after the base constructor has
			// run.
			SpecialCloseBehaviorEnabled = true;

			// Validation.Error is a bubbling event, so errors from any child binding that sets
			// NotifyOnValidationError reach this handler and update the counter.
			AddHandler(System.Windows.Controls.Validation.ErrorEvent, new RoutedEventHandler(OnValidationError));
			// Rebinds HasValidationErrors whenever a new view model is assigned.
			DataContextChanged += OnDataContextChanged;
		}

		/// <summary>Значение «истина», если данные, связанные с окном, являются валидными</summary>
		public bool DataIsValid => (bool)GetValue(DataIsValidProperty);

		/// <summary>Значение «истина», если в данных, привязанных к окну, имеются ошибки валидации</summary>
		public bool HasValidationErrors {
			get => (bool)GetValue(HasValidationErrorsProperty);
			set => SetValue(HasValidationErrorsProperty, value);
		}

		/// <summary>Команда контекстной справки по окну</summary>
		public ICommand HelpCommand {
			get => (ICommand)GetValue(HelpCommandProperty);
			set => SetValue(HelpCommandProperty, value);
		}

		/// <summary>Параметр, передаваемый команде контекстной справки</summary>
		public object HelpCommandParameter {
			get => GetValue(HelpCommandParameterProperty);
			set => SetValue(HelpCommandParameterProperty, value);
		}

		/// <summary>Наименование контекстной справки по окну</summary>
		public string HelpID {
			get => (string)GetValue(HelpIDProperty);
			set => SetValue(HelpIDProperty, value);
		}

		/// <summary>Значение «истина», если кнопка помощи в окне активна</summary>
		public bool HelpEnabled {
			get => (bool)GetValue(HelpEnabledProperty);
			set => SetValue(HelpEnabledProperty, value);
		}

		/// <summary>Значение «истина», если окно закрывается по нажатию
		/// клавиш «Esc» или «Enter», а текст в текстовых полях
		/// обновляет привязанные данные без снятия фокуса клавиатуры</summary>
		public bool SpecialCloseBehaviorEnabled {
			get => (bool)GetValue(SpecialCloseBehaviorEnabledProperty);
			set => SetValue(SpecialCloseBehaviorEnabledProperty, value);
		}

		/// <summary>Количество не устранённых ошибок валидации данных</summary>
		private int ValidationErrorCount => (int)GetValue(ValidationErrorCountProperty);

		/// <summary>
		/// Возвращает набор параметров, который сохраняется при закрытии окна и воссоздаётся в момент его открытия. Сам ничего не сохраняет.
		/// При закрытии окна и в момент его открытия управление передаётся методам <see cref="WindowExtensions.SaveParameters" /> и <see cref="WindowExtensions.LoadParameters" /> соответственно.
		/// </summary>
		/// <remarks>Стандартное значение свойства "None".</remarks>
		protected virtual WindowPersistedParameters PersistedParameters => WindowPersistedParameters.None;

		/// <summary>Указывает, как обрабатывается сообщение о необходимости вернуть
		/// фокус клавиатуры платформе</summary>
		protected virtual wmHostKeepFocus HostKeepFocusMessage => wmHostKeepFocus.Ignore;

		/// <summary>
		/// Обрабатывает отображения диалога с заданным параметром для владельца диалога.
		/// </summary>
		/// <param name="hWndOwner">Дескриптор владельца видимого диалога.
		/// Если дескриптор недействителен, владелец диалогу не назначается.</param>
		/// <returns>Значение <see cref="System.Nullable{System.Boolean}"/>,
		/// определяющее, было принято (истина) и отклонено (ложь) данное диалоговое окно.
		/// Значение null обозначает, что действие диалога не определено.</returns>
		public new bool? ShowDialog(IntPtr hWndOwner) {
			// Owner is set on the interop helper, not on Window.Owner, because the owner here is a
			// native handle rather than a WPF window.
			WindowInteropHelper wih = new WindowInteropHelper(this);
			// An invalid or zero handle is skipped, so the dialog still shows, just without an
			// owner.
			if (IsWindow(hWndOwner)) {
				wih.Owner = hWndOwner;
			}
			return base.ShowDialog();
		}

		

		/// <summary>
		/// События, возникающие при закрытии окна
		/// </summary>
		/// <param name="e">Аргумент события</param>
		protected override void OnClosing(CancelEventArgs e) {

			// Parameters are saved even when a handler cancels the closing.
			base.OnClosing(e);

			this.SaveParameters(this.PersistedParameters);
		}

		/// <summary>
		/// Обработчик инициализации окна. Восстанавливает сохранённые параметры окна.
		/// </summary>
		/// <param name="e">Аргумент события</param>
		protected override void OnInitialized(EventArgs e) {
			base.OnInitialized(e);

			// Parameters are restored in OnInitialized, before the native window exists, so
			// restored size and position apply when the window is first shown.
			this.LoadParameters(this.PersistedParameters);
		}

		/// <summary>
		/// Обработчик события, инициированного методом <see cref="Window.OnSourceInitialized "/>
		/// </summary>
		/// <param name="e">Аргумент события</param>
		protected override void OnSourceInitialized(EventArgs e) {

			// The HwndSource exists only from this point on, so the message hook can't be attached
			// any earlier.
			HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);

			// Without a source the window still works, but WM_HELP and the focus message are never
			// handled; this is only reported to debug output.
			if (source is null) {
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("Can't get HwndSource for \"");
				sb.Append(this.ToString());
				sb.Append("\" dialog, help button may not work.");

				Pelvira.AplicationServices.McContext.DebugOutputMessage(sb.ToString());
			} else {
				source.AddHook(WndProc);
			}

			base.OnSourceInitialized(e);
		}


		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// HasValidationErrors follows the view model only for a ValidatingViewModel; for any
			// other DataContext the binding is removed and the value is set only by the error
			// counter.
			if (e.NewValue is Pelvira.Wpf.ViewModels.ValidatingViewModel) {
				SetBinding(
					HasValidationErrorsProperty,
					new Binding(nameof(Pelvira.Wpf.ViewModels.ValidatingViewModel.ViewHasValidationErrors)) {
						Mode = BindingMode.OneWay
					});
			} else {
				System.Windows.Data.BindingOperations.ClearBinding(this, HasValidationErrorsProperty);
			}
		}

		/// <summary>
		/// Each Added event raises the count by 1 and each Removed event lowers it by 1. For
		/// example, two errors followed by one fix leave a count of 1, so DataIsValid stays false.
		/// </summary>
		private void OnValidationError(object sender, RoutedEventArgs e) {
			System.Windows.Controls.ValidationErrorEventAction action = ((System.Windows.Controls.ValidationErrorEventArgs)e).Action;
			if (action == System.Windows.Controls.ValidationErrorEventAction.Added) {
				SetValue(ValidationErrorCountPropertyKey, ValidationErrorCount + 1);
			} else if (action == System.Windows.Controls.ValidationErrorEventAction.Removed) {
				SetValue(ValidationErrorCountPropertyKey, ValidationErrorCount - 1);
			}
			// This also updates HasValidationErrors without replacing a OneWay binding to the
			// view model that was set in OnDataContextChanged.
			bool hasErrors = ValidationErrorCount > 0;
			SetCurrentValue(HasValidationErrorsProperty, hasErrors);
			SetValue(DataIsValidPropertyKey, !hasErrors);
		}

		/// <summary>
		/// Процедура обработки оконных сообщений. Подключается к источнику окна в <see cref="OnSourceInitialized"/>.
		/// </summary>
		/// <param name="hWnd">Дескриптор окна, которому адресовано данное сообщение</param>
		/// <param name="msg">Код сообщения</param>
		/// <param name="wParam">Первый параметр сообщения</param>
		/// <param name="lParam">Второй параметр сообщения</param>
		/// <param name="handled">Признак того, что сообщение обработано</param>
		/// <returns></returns>
		protected virtual IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {

			// Help goes to HelpCommand first and to HelpID only when no command is set. If neither
			// is set, the message passes on to default handling.
			if (WM_HELP == msg) {
				if (HelpEnabled) {
					if (HelpCommand is not null) {
						if (HelpCommand.CanExecute(HelpCommandParameter)) {
							HelpCommand.Execute(HelpCommandParameter);
						}
						// The message counts as handled even when CanExecute returns false, so no
						// default help is shown.
						handled = true;
					} else if (!string.IsNullOrEmpty(HelpID)) {
						Pelvira.AplicationServices.McContext.CallHelp(HelpID, hWnd);
						handled = true;
					}
				} else {
					// With help disabled, the message is swallowed so that nothing responds to it.
					handled = true;
				}

			} else if (WM_HOST_KEEP_FOCUS == msg) {
				// Ignore falls through and returns zero with handled left false, so the message
				// continues to other hooks.
				if (wmHostKeepFocus.GiveFocusToPlatform == HostKeepFocusMessage) {
					handled = true;
					return new IntPtr(0);
				} else if (wmHostKeepFocus.KeepFocus == HostKeepFocusMessage) {
					handled = true;
					return new IntPtr(1);
				}

			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Обработчик закрытия окна <see cref="McWindow"/>. Удаляет обработчики события закрытия и загрузки окна.
		/// </summary>
		/// <param name="sender">Объект-инициатор события</param>
		/// <param name="e">Аргументы</param>
		public static void CommonWindow_Closing(object sender, CancelEventArgs e) {
			// Unsubscribes both handlers so a closed window holds no static event subscriptions.
			if (sender is Window wnd) {
				wnd.Loaded -= CommonWindow_Loaded;
				wnd.Closing -= CommonWindow_Closing;
			}
		}

		/// <summary>
		/// Обработчик загрузки окна <see cref="McWindow"/>. Убирает кнопки минимизации и максимизации окна
		/// и фиксирует минимальные размеры окна, если размер окна подстраивается под содержимое.
		/// </summary>
		/// <param name="sender">Объект-инициатор события</param>
		/// <param name="e">Аргументы</param>
		public static void CommonWindow_Loaded(object sender, RoutedEventArgs e) {

			// This is meant to be attached to Loaded; it also subscribes the matching Closing
			// handler that later detaches it.
			if (sender is Window wnd) {
				wnd.RemoveMaxMinButtons();
				wnd.Closing += CommonWindow_Closing;

				// When the window sizes to its content, that measured size becomes its minimum, so
				// the user can't shrink it below its initial layout.
				if (wnd.SizeToContent == SizeToContent.WidthAndHeight) {
					wnd.MinHeight = wnd.ActualHeight;
					wnd.MinWidth = wnd.ActualWidth;
				}
			}
		}

		/// <summary>
		/// IsWindow is used only to check whether an owner handle is valid before it is assigned.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern bool IsWindow (IntPtr hWnd);
	}



}
