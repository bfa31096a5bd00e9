/*
 * Reports through MediatR whether the drive manager considers a project, given by its GUID, to be
 * mounted.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
  public class IsMountedCommandHandler : Loggable, IRequestHandler<IsMountedCommand, bool>
  {
    private readonly DriveItemsManager _driveItemsManager;

    public IsMountedCommandHandler(DriveItemsManager driveItemsManager, ILogger<IsMountedCommandHandler> logger) : base(logger)
    {
      _driveItemsManager = driveItemsManager;
    }

    public Task<bool> Handle(IsMountedCommand command, CancellationToken ct)
    {
      // The answer is computed and logged synchronously. Task.Run merely returns it, and the token
      // is ignored.
      var result = _driveItemsManager.IsMounted(command.ProjectGuid);
      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command} - returns {result}");
      return Task.Run(() =>
      {
        return result;
      });
    }
  }

}
