/*
 * Handles TurnOfflineModeOnCommand through MediatR by writing the received command to the debug
 * log when debug output is enabled, then completing synchronously with Task.CompletedTask.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;

namespace lanneren.Drive.Handlers
{
    public class TurnOfflineModeOnCommandHandler : Loggable, IRequestHandler<TurnOfflineModeOnCommand>
    {
        private readonly DriveItemsManager _driveItemsManager;

        public TurnOfflineModeOnCommandHandler(DriveItemsManager driveItemsManager, ILogger<TurnOfflineModeOnCommandHandler> logger)
            : base(logger)
        {
            _driveItemsManager = driveItemsManager;
        }

        public Task Handle(TurnOfflineModeOnCommand command, CancellationToken ct)
        {
            // The DefaultSettings flag is checked before the interpolated string is built, and
            // Loggable.Debug then applies the logger's own level check as a second gate.
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(Handle)}: command={command}");

            return Task.CompletedTask;
        }
    }
}
