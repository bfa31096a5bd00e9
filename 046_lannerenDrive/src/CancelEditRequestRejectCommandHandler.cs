/*
 * Rejects a pending request to cancel an edit, after the same lock check the approve handler
 * performs. If the local drive manager sees no lock, the server's object DTO must report editing
 * without a computer, or the handler returns false. It then posts the rejection for the request
 * handle and returns the server's boolean answer; any exception is logged and mapped to false. The
 * object's lock is never changed here.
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
  public class CancelEditRequestRejectCommandHandler : Loggable, IRequestHandler<CancelEditRequestRejectCommand, bool>
  {
    private readonly HttpConnectionService _httpConnectionService;
    private readonly DriveItemsManager _driveItemsManager;

    public CancelEditRequestRejectCommandHandler(HttpConnectionService httpConnectionService,
      DriveItemsManager driveItemsManager,
      ILogger<CancelEditRequestRejectCommandHandler> logger) : base(logger)
    {
      _httpConnectionService = httpConnectionService;
      _driveItemsManager = driveItemsManager;
    }

    public async Task<bool> Handle(CancelEditRequestRejectCommand command, CancellationToken ct)
    {
      var httpClient = _httpConnectionService.GetHttpClient(command.Server);

      if (!_driveItemsManager.IsObjectLocked(command.Request.VirtualPath))
      {
        if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command} - object already unlocked");
        ObjectDto objectDto = null;

        try
        {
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

        if (objectDto == null || !objectDto.IsBeingEditedWithoutComputer()) return false;
      }

      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Handle)}: command={command}");

      bool isRejected;

      try
      {
        // Only the request handle is sent; the file GUID is used only for the lock check above.
        isRejected = await httpClient.PostAsync<bool>(
            $"{command.Server}/api/nanodisk/data/v1/explorer/requests/reject?handle={command.Request.RequestHandle}", ct: ct).ConfigureAwait(false);
      }
      catch (System.Exception e)
      {
        var msg = $"Не удалось отклонить разблокирование файла {command.Request.VirtualPath}";
        Error(e, $"{nameof(Handle)}: command={command} - {msg}");
        return false;
      }

      // A false reply is logged as a warning and returned as false.
      if (!isRejected)
      {
        var msg = $"Запрос на разблокировку файла {command.Request.VirtualPath} не отклонен. Смотри лог сервера";
        Warn($"{nameof(Handle)}: command={command} - {msg}");
        return false;
      }


      return true; ;
    }
  }

}
