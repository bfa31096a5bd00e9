/*
 * Host add-in entry point that works only inside PELVIRA. It sets the resource culture, subscribes
 * to parameter changes and adds a single specification panel tab. The panel wrapper is kept in a
 * static field, so InitializeUI adds it once, and both Terminate and the ParamChanged handler can
 * reach it.
 */
namespace McSpec;

using Pelvira.ApplicationServices;
using Pelvira.DataServices;
using Pelvira.Runtime;

/// <summary>
/// Класс управления работой программного обеспечения
/// </summary>
public class SpecInitializer : IUIExtensionApplication
{
    private static string SPC_TAB_SYSTEM_NAME = "SPEC";
    public static SpecPanel_WinFormWrapper? _sSpecPanelWrapper = null;

    public void Initialize()
    {
        // Inside any host other than PELVIRA the add-in does nothing, and Terminate undoes
        // nothing.
        if (McContext.ApplicationID != ApplicationID.PELVIRA) return;

        // Язык приложения

        Resources.Strings.Culture = McContext.GetCulture();

        // Обработчики событий

        GlobalEvents.ParamChanged += GlobalEvents_ParamChanged;
    }

    public void InitializeUI()
    {
        // The static wrapper check turns repeat calls into no-ops, so only one tab is ever added.
        if (McContext.ApplicationID != ApplicationID.PELVIRA || _sSpecPanelWrapper != null) return;

        // Configurations with this bit set get no panel. Because the wrapper then stays null, the
        // handler and Terminate skip it.
        if (((int)McContext.ConfigurationID & 0x1000000) != 0) return;

        McTabManager? tabManager = McContext.GetTabManager();
        if (tabManager is null) return;

        // Панель спецификации

        _sSpecPanelWrapper = new SpecPanel_WinFormWrapper();
        tabManager.Add(_sSpecPanelWrapper, Resources.Strings.SpecPanelName, SPC_TAB_SYSTEM_NAME, McContext.MainIcon);
    }

    // Вызывается при завершении работы подсистемы

    public void Terminate()
    {
        if (McContext.ApplicationID != ApplicationID.PELVIRA) return;

        // This pairs with the subscription in Initialize, so the static event stops holding and
        // calling this instance after shutdown.
        GlobalEvents.ParamChanged -= GlobalEvents_ParamChanged;

        // Закрываем окна подсистемы

        McTabManager? tabManager = McContext.GetTabManager();
        if (tabManager is not null && _sSpecPanelWrapper is not null)
        {
            tabManager.Remove(_sSpecPanelWrapper);
        }
    }

    private void GlobalEvents_ParamChanged(object? sender, ParamEventArgs e)
    {
        // Only the leaders-count parameter resets the panel properties. Every other parameter ID
        // is ignored.
        if (Constants.SPECIFICATIONDLG_PARAM_SUM_LEADERS_COUNT == e.idParam && _sSpecPanelWrapper is not null)
        {
            _sSpecPanelWrapper.ResetProperties();
        }
    }
}
