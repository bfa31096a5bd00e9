/*
 * Approves a pending request to cancel someone's edit of a file. It confirms that the object
 * really is held, unlocks it on the server, then posts the approval for the request handle. Every
 * step goes through the per-server HTTP client and returns false on failure, after logging why. If
 * the unlock call throws or leaves the object locked, the handler dispatches
 * CancelEditRequestRejectCommand through the mediator, so the request is rejected rather than left
 * open.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
  public class CancelEditRequestApproveCommandHandler : Loggable, IRequestHandler<CancelEditRequestApproveCommand, bool>
  {
    private readonly NotificationService _notificationService;
    private readonly HttpConnectionService _httpConnectionService;
    private readonly UserDtoManager _userDtoManager;
    private readonly IMediator _mediator;
    private readonly DriveItemsManager _driveItemsManager;

    public CancelEditRequestApproveCommandHandler(NotificationService notificationService,
      HttpConnectionService httpConnectionService,
      UserDtoManager userDtoManager,
      IMediator mediator,
      DriveItemsManager driveItemsManager,
      ILogger<CancelEditRequestApproveCommandHandler> logger) : base(logger)
    {
      _notificationService = notificationService;
      _httpConnectionService = httpConnectionService;
      _userDtoManager = userDtoManager;
      _mediator = mediator;
      _driveItemsManager = driveItemsManager;
    }

    public async Task<bool> Handle(CancelEditRequestApproveCommand command, CancellationToken ct)
    {
      var httpClient = _httpConnectionService.GetHttpClient(command.Server);

      // When the local drive manager reports no lock, the server is asked instead. The handler
      // goes on only if the returned DTO passes IsBeingEditedWithoutComputer; otherwise it returns
      // false without touching the unlock or approve endpoints.
      if (!_driveItemsManager.IsObjectLocked(command.Request.VirtualPath))
      {
        if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command} - object already unlocked");
        ObjectDto objectDto = null;

        try
        {
          // The query names this machine by its escaped FQDN, as the unlock call below also does.
          objectDto = await httpClient
            .GetAsync<ObjectDto>(
              $"{command.Server}/api/nanodisk/data/v1/objects/dto?guid={command.Request.FileGuid}&fromlink=false&computer={MachineHelper.FQDN.Escape()}",
              ct: ct).ConfigureAwait(false);
        }
        catch (System.Exception e)
        {
          var msg = $"Не удалось проверить блокировку файла {command.Request.VirtualPath}";
          Error(e, $"{nameof(Handle)}: command={command} - {msg}");
          return false;
        }

        // A null DTO is treated the same as a negative check.
        if (objectDto == null || !objectDto.IsBeingEditedWithoutComputer()) return false;
      }


      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command}");
      var userDto = await _userDtoManager.GetUserDtoAsync(command.Server, false, ct).ConfigureAwait(false);

      ObjectDto unlockedObject = null;

      try
      {
        // Unlocking comes before approval, so an approval is posted only after the server has
        // released the object.
        unlockedObject = await httpClient.PostAsync<ObjectDto>(
            $"{command.Server}/api/nanodisk/data/v1/objects/unlock?guid={command.Request.FileGuid}&computer={MachineHelper.FQDN.Escape()}", ct: ct).ConfigureAwait(false);
      }
      catch (System.Exception e)
      {
        var msg = $"Не удалось разблокировать объект {command.Request.FileGuid}";
        Error(e, $"{nameof(Handle)}: command={command} - {msg}");
        // The reject command carries the same server and request, so its handler runs its own lock
        // check before posting the rejection.
        await _mediator.Send(new CancelEditRequestRejectCommand(command.Server, command.Request), ct).ConfigureAwait(false);
        return false;
      }

      // A null reply, or an object that is still locked, is handled like a failed call: it is
      // logged as a warning and turned into a rejection.
      if (unlockedObject == null || unlockedObject.IsLocked())
      {
        var msg = $"Объект {command.Request.VirtualPath} не разблокирован. Смотри лог сервера";
        Warn($"{nameof(Handle)}: command={command} - {msg}");
        await _mediator.Send(new CancelEditRequestRejectCommand(command.Server, command.Request), ct).ConfigureAwait(false);
        return false;
      }

      bool isApproved;

      try
      {
        // The request handle, not the file GUID, identifies what is approved, and the server's
        // boolean reply becomes the outcome.
        isApproved = await httpClient.PostAsync<bool>(
            $"{command.Server}/api/nanodisk/data/v1/explorer/requests/approve?handle={command.Request.RequestHandle}", ct: ct).ConfigureAwait(false);
      }
      catch (System.Exception e)
      {
        var msg = $"Не удалось подтвердить разблокирование файла {command.Request.VirtualPath}";
        Error(e, $"{nameof(Handle)}: command={command} - {msg}");
        return false;
      }

      // Unlike the unlock failures above, a false reply is not followed by a rejection, and the
      // object stays unlocked.
      if (!isApproved)
      {
        var msg = $"Запрос на разблокировку файла {command.Request.VirtualPath} не подтвержден. Смотри лог сервера";
        Warn($"{nameof(Handle)}: command={command} - {msg}");
        return false;
      }


      return true;
    }
  }

}
