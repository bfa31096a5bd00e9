/*
 * Answers GetExplorerPathCommand with the drive manager's explorer path for a project GUID and a
 * virtual path.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
  public class GetExplorerPathCommandHandler : Loggable, IRequestHandler<GetExplorerPathCommand, string>
  {
    private readonly DriveItemsManager _driveItemsManager;

    public GetExplorerPathCommandHandler(DriveItemsManager driveItemsManager, ILogger<GetExplorerPathCommandHandler> logger) : base(logger)
    {
      _driveItemsManager = driveItemsManager;
    }

    public Task<string> Handle(GetExplorerPathCommand command, CancellationToken ct)
    {
      // Unlike the sibling handlers, this one runs the lookup itself on a thread-pool thread and
      // logs nothing; the token is not passed on.
      return Task.Run(() =>
      {
        return _driveItemsManager.GetExplorerPath(command.ProjectGuid, command.VirtualPath);
      });
    }
  }

}
