/*
 * Handles UpdateAccessTokenCommand by asking the drive manager to update the access token for the
 * command's server.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System.Threading.Tasks;
using System.Threading;

namespace lanneren.Drive
{
  public class UpdateAccessTokenCommandHandler : Loggable, IRequestHandler<UpdateAccessTokenCommand>
  {
    private readonly DriveItemsManager _driveItemsManager;

    public UpdateAccessTokenCommandHandler(DriveItemsManager driveItemsManager, ILogger<UpdateAccessTokenCommandHandler> logger) : base(logger)
    {
      _driveItemsManager = driveItemsManager;
    }

    public Task Handle(UpdateAccessTokenCommand command, CancellationToken ct)
    {
      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command}");
      // Runs synchronously and returns a task that is already complete, so any exception reaches
      // the MediatR caller straight from Handle.
      _driveItemsManager.UpdateAccessToken(command.Server);
      return Task.CompletedTask;
    }
  }

}
