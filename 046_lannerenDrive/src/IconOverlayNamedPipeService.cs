/*
 * Holds the pipe constants and controls the lifetime of the named-pipe service. The constructor
 * stores its collaborators, creates a cancellation source and calls Start at once. Stop cancels
 * that source and Dispose releases it.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.Threading;

namespace lanneren.Drive
{
    public partial class IconOverlayNamedPipeService : Loggable, IDisposable
    {
        private const string _pipeName = "lannerenPipe";
        private const int _numOfPipes = 9;
        private const int _bufferSize = 256;

        private readonly CancellationTokenSource _cts;
        private readonly DriveItemsManager _driveItemsManager;
        private readonly TempFoldersManager _tempFoldersManager;
        private readonly FileManager _fileManager;
        private readonly NotificationService _notificationService;

        public IconOverlayNamedPipeService(DriveItemsManager driveItemsManager, TempFoldersManager tempFoldersManager, FileManager fileManager, NotificationService notificationService, ILogger<IconOverlayNamedPipeService> logger) : base(logger)
        {
            _driveItemsManager = driveItemsManager;
            _tempFoldersManager = tempFoldersManager;
            _fileManager = fileManager;
            _notificationService = notificationService;

            // Created before Start, so the source is already set when Start runs.
            _cts = new CancellationTokenSource();
            Start();
        }

        public void Stop()
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Stop");
            _cts.Cancel();
        }

        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Dispose");
            // Releases the source without cancelling it; cancellation happens only through Stop.
            _cts.Dispose();
        }
    }
}
