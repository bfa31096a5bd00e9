using System.Runtime.CompilerServices;
using McSpec.Resources;
using Pelvira.AplicationServices;
using Pelvira.Runtime;

namespace McSpec
{
	/// <summary>
	/// Класс-инициализатор приложения Спецификация.
	/// Вызывается Pelvira автоматически при загрузке приложения.
	/// </summary>
	public class SpecInitializer : IUIExtensionApplication
	{
		#region private fields
		/// <summary>
		/// Системное имя вкладки, согласно системным требованиям, должно быть состоять из заглавных латинских букв.
		/// Иначе - вылетает исключение: "Tab Name must be in uppercase."
		/// </summary>
		private static string SPC_TAB_SYSTEM_NAME = "SPEC";

		/// <summary>
		/// Панель спецификации
		/// </summary>
		public static SpecPanel_WinFormWrapper _sSpecPanelWrapper = null;
		#endregion

		#region IExtensionApplication
		/// <summary>
		/// Инициализация приложения/дополнения, вызывается один раз!
		/// </summary>
		public void Initialize()
		{
			//Только для Спецификации.
			if (McContext.ApplicationID != ApplicationID.Specification) return;

			//Установка культуры
			Strings.Culture = McContext.GetCulture();

			//устанавливаем обработчик события изменения параметра панели
			GlobalEvents.ParamChanged += GlobalEvents_ParamChanged;
		}
		#endregion

		#region IUIExtensionApplication
		/// <summary>
		///  Инициализация UI приложения/дополнения, вызывается один раз!
		/// </summary>
		public void InitializeUI()
		{
			//Только для Спецификации.
			if (McContext.ApplicationID != ApplicationID.Specification)	return;

			// Guards against a second tab; the wrapper is static, so one panel serves the whole
			// process.
			if (_sSpecPanelWrapper != null) return;

			//не создаем панели в ЛПЕ
			if ((McContext.ConfigurationID & Pelvira.ConfigurationID.DocumentBasedInterface) != 0) return;

			// Without a tab manager no wrapper is created, so a later call can still try again.
			var tabManager = McContext.GetTabManager();
			if (tabManager == null) return;

			//Создаем единственный экземпляр панели!
			_sSpecPanelWrapper = new SpecPanel_WinFormWrapper();

			//Создание вкладки и добавление на нее системного диалога. По нажатию на вкладку, на ней отобразяться панели диалогов 
			//добавленных к данной вкладке
			tabManager.Add(_sSpecPanelWrapper, Strings.SpecPanelName, SPC_TAB_SYSTEM_NAME, McContext.MainIcon);

		}

		/// <summary>
		/// Закрытие приложения
		/// </summary>
		public void Terminate()
		{
			//Только для Спецификации.
			if (McContext.ApplicationID != ApplicationID.Specification) return;

			//Останов обработки событий
			GlobalEvents.ParamChanged -= GlobalEvents_ParamChanged;

			// The tab is removed only if it was actually added; the static wrapper reference is
			// kept, so a later InitializeUI would return early.
			var tabManager = McContext.GetTabManager();
			//убираем панель спецификации
			if (tabManager != null && _sSpecPanelWrapper != null)
				tabManager.Remove(_sSpecPanelWrapper);
		}

		/// <summary>
		/// обработка изменения параметра Спецификации
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GlobalEvents_ParamChanged(object sender, ParamEventArgs e)
		{
			// Only a change in the total leader count refreshes the panel; all other parameters
			// are ignored, as are events that arrive before the panel exists.
			if (Constants.SPECIFICATIONDLG_PARAM_SUM_LEADERS_COUNT == e.idParam && _sSpecPanelWrapper != null)
			{//в диалоге спецификации изменилось общее количество выносок
				_sSpecPanelWrapper.ResetProperties();
			}
		}
		#endregion
	}
}
