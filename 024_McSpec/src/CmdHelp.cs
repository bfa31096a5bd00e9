using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels.Commands;

namespace McSpec;

/// <summary>
/// Слкужебный класс для выполнения команды вызова помощи
/// </summary>
public class CmdHelp : CommandItem
{
    public CmdHelp() : base(Resources.Strings.Help, 0)
    {
    }

    public override void Execute(object? parameter)
    {
        // Opens the topic for the whole specification manager, not a dialog-specific one.
        McContext.CallHelp(Constants.HELPID_SPEC_MAN);
    }
}
