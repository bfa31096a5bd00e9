/*
 * Answers IsObjectExistsInCurrentFolderCommand by passing its virtual path to the drive manager
 * and returning the resulting boolean.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
  public class IsObjectExistsInCurrentFolderCommandHandler : Loggable, IRequestHandler<IsObjectExistsInCurrentFolderCommand, bool>
  {
    private readonly DriveItemsManager _driveItemsManager;

    public IsObjectExistsInCurrentFolderCommandHandler(DriveItemsManager driveItemsManager, ILogger<IsObjectExistsInCurrentFolderCommandHandler> logger) : base(logger)
    {
      _driveItemsManager = driveItemsManager;
    }

    public Task<bool> Handle(IsObjectExistsInCurrentFolderCommand command, CancellationToken ct)
    {
      // The result is evaluated and logged on the calling thread before Task.Run, which only wraps
      // the value; cancellation plays no part.
      var result = _driveItemsManager.IsObjectExistsInCurrentFolder(command.VirtualPath);
      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command} - returns {result}");
      return Task.Run(() =>
      {
        return result;
      });
    }
  }

}
