/*
 * Answers GetDriveLetterCommand through MediatR with the drive letter that the drive manager
 * reports for a project GUID.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
  public class GetDriveLetterCommandHandler : Loggable, IRequestHandler<GetDriveLetterCommand, string>
  {
    private readonly DriveItemsManager _driveItemsManager;

    public GetDriveLetterCommandHandler(DriveItemsManager driveItemsManager, ILogger<GetDriveLetterCommandHandler> logger) : base(logger)
    {
      _driveItemsManager = driveItemsManager;
    }

    public Task<string> Handle(GetDriveLetterCommand command, CancellationToken ct)
    {
      // The lookup and the log run synchronously on the caller's thread. Task.Run only hands back
      // the finished value, and the token is not observed.
      var result = _driveItemsManager.GetDriveLetter(command.ProjectGuid);
      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command} - returns {result}");
      return Task.Run(() =>
      {
        return result;
      });
    }
  }

}
