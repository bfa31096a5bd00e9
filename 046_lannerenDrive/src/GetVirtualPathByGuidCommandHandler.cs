/*
 * Resolves an object GUID within a project to its virtual path through the drive manager,
 * answering GetVirtualPathByGuidCommand.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
  public class GetVirtualPathByGuidCommandHandler : Loggable, IRequestHandler<GetVirtualPathByGuidCommand, string>
  {
    private readonly DriveItemsManager _driveItemsManager;

    public GetVirtualPathByGuidCommandHandler(DriveItemsManager driveItemsManager, ILogger<GetVirtualPathByGuidCommandHandler> logger) : base(logger)
    {
      _driveItemsManager = driveItemsManager;
    }

    public Task<string> Handle(GetVirtualPathByGuidCommand command, CancellationToken ct)
    {
      // The path is computed and logged before Task.Run, which only wraps the ready result;
      // cancellation is not checked.
      var result = _driveItemsManager.GetVirtualPathByGuid(command.ProjectGuid, command.ObjectGuid);
      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command} - returns {result}");
      return Task.Run(() =>
      {
        return result;
      });
    }
  }

}
