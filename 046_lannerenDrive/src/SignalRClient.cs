/*
 * Keeps one SignalR hub connection to a server's /UIService endpoint, turns the hub's "Event"
 * messages into .NET events, and reconnects after drops that were not requested. Five notification
 * kinds (cancel-edit reply, cancel-edit request, file change, link created, agreement created)
 * each keep a volatile flag, a project GUID and a CancellationTokenSource. A Notify message for a
 * mounted project sets these and starts a 30-second reset timer. Either that timer or the next
 * NewMessagesEvent clears the flag and raises the matching event with false. The Closed handler
 * shares _isForceDisconnect and _cts with DisconnectAsync and Dispose: a deliberate stop sets the
 * flag so the handler skips reconnecting, and cancelling _cts ends the retry loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using lanneren.Drive.Model.SignalR;
using static lanneren.Drive.Model.SignalR.UIEvent;

namespace lanneren.Drive
{
    /// <summary>
    /// Owns the hub connection built in the constructor. ConnectAsync must be called before any
    /// events arrive; DisconnectAsync or Dispose ends it without triggering the reconnect loop.
    /// </summary>
    public class SignalRClient : Loggable, IDisposable
    {
        /// <summary>
        /// Lifetime of each pending notification in milliseconds: 30 * 1000 = 30,000, so a flag not
        /// cleared by a NewMessagesEvent is reset by its timer 30 seconds after the last matching
        /// Notify.
        /// </summary>
        private const int _delay = 30 * 1000;

        private string _server;
        private string _accessToken;
        private HubConnection _connection;

        /// <summary>
        /// Marks the next Closed callback as intentional; the handler clears it again after reading
        /// it, so it covers only one close.
        /// </summary>
        private volatile bool _isForceDisconnect;

        /// <summary>
        /// Pending-notification flags, written by the hub callback and by reset tasks on pool
        /// threads, which is why they are volatile. Each is true from an accepted Notify until its
        /// timer fires or a NewMessagesEvent arrives.
        /// </summary>
        private volatile bool _isCancelEditRequestReply;
        private volatile bool _isCancelEditRequest;
        private volatile bool _isFileChangeNotification;
        private volatile bool _isLinkCreatedNotification;
        private volatile bool _isAgreementCreatedNotification;

        /// <summary>
        /// Values from the most recent accepted Notify of each kind; a newer message overwrites
        /// them, so only the latest project per kind is tracked and later raised.
        /// </summary>
        private volatile string _cancelEditRequestReplyHostName;
        private volatile string _cancelEditRequestReplyProjectGuid;
        private volatile string _cancelEditRequestHostName;
        private volatile string _cancelEditRequestProjectGuid;
        private volatile string _fileChangedProjectGuid;
        private volatile string _linkCreatedProjectGuid;
        private volatile string _agreementCreatedProjectGuid;

        /// <summary>
        /// Non-null only while a reconnect loop started by the Closed handler is running; the
        /// handler's null check keeps a second Closed callback from starting another loop.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// One timer source per notification kind; a new Notify cancels and replaces the previous
        /// source, so only the newest timer can raise its event.
        /// </summary>
        private CancellationTokenSource _ctsCancelEditReplies;
        private CancellationTokenSource _ctsCancelEditRequests;
        private CancellationTokenSource _ctsFileChangeNotification;
        private CancellationTokenSource _ctsLinkCreatedNotification;
        private CancellationTokenSource _ctsAgreementCreatedNotification;

        private readonly IMediator _mediator;
        /// <summary>
        /// Told through SetOffline when the connection drops unexpectedly.
        /// </summary>
        private readonly ReconnectService _reconnectService;

        public bool IsConnected
        {
            get
            {
                // Null-safe; the reconnect loop in the Closed handler stops as soon as this
                // becomes true.
                return _connection is not null && _connection.State == HubConnectionState.Connected;
            }
        }

        /// <summary>
        /// Raised with the server address only for closes that were not caused by DisconnectAsync
        /// or Dispose.
        /// </summary>
        public event SignalRDisconnectedEventHandler OnSignalRDisconnected;

        #region Notify events

        /// <summary>
        /// Raised with the server, the project GUID, false and a default fourth argument when a
        /// pending notification ends, whether by its timer or by a NewMessagesEvent.
        /// </summary>
        public event SignalREventHandler CancelEditRequestReply;
        public event SignalREventHandler CancelEditRequest;
        public event SignalREventHandler FileChanged;
        public event SignalREventHandler LinkCreated;
        public event SignalREventHandler AgreementCreated;

        #endregion

        /// <summary>
        /// Raised for Notify texts that match none of the five known prefixes, with null as the
        /// second argument and the raw text as the third.
        /// </summary>
        public event SignalRMessageEventHandler Message;

        public string AccessToken => _accessToken;

        public SignalRClient(string server, string accessToken, IMediator mediator, ReconnectService reconnectService, ILogger logger)
            : base(logger)
        {
            _server = server;
            _accessToken = accessToken;
            _mediator = mediator;
            _reconnectService = reconnectService;
            // Builds but does not start the connection. The hub path is appended to _server as is,
            // so a server value of "x" gives the URL "x/UIService", and every request carries the
            // token as a Bearer header.
            _connection = new HubConnectionBuilder()
                .WithUrl(_server + "/UIService", options
                    => options.Headers.Add("Authorization", "Bearer " + _accessToken))
                .Build();
            // Runs on every close. Intentional closes are swallowed; otherwise subscribers and the
            // reconnect service are told, and a retry loop starts.
            _connection.Closed += async e =>
            {
                // Set by DisconnectAsync or Dispose just before stopping. Clearing it here means a
                // later unexpected drop is handled normally again.
                if (_isForceDisconnect)
                {
                    if (DefaultSettings.IsDebugEnabled)
                        Debug("Closed: force disconnected");

                    _isForceDisconnect = false;
                    return;
                }

                if (DefaultSettings.IsDebugEnabled)
                    Debug("Closed");

                OnSignalRDisconnected?.Invoke(_server);

                // Marks this server offline in the reconnect service before any retry is
                // attempted.
                _reconnectService.SetOffline(_server, true);

                // A close while a loop is already running does nothing more, so retries never
                // overlap.
                if (_cts is null)
                {
                    _cts = new CancellationTokenSource();

                    await Task.Run(async () =>
                    {
                        // Waits 10 seconds before each attempt, so the first retry comes 10
                        // seconds after the drop. It repeats until connected, or until _cts is
                        // cancelled or set to null by DisconnectAsync.
                        do
                        {
                            await Task.Delay(10 * 1000, _cts.Token)
                                .ConfigureAwait(false);
                            // ConnectAsync reports failure as false instead of throwing, so a
                            // failed attempt just leads to the next round of the loop.
                            await ConnectAsync(false, _cts.Token)
                                .ConfigureAwait(false);
                        }
                        while (_cts is not null && !_cts.IsCancellationRequested && !IsConnected);

                        if (DefaultSettings.IsDebugEnabled)
                            Debug("ReconnectTask: completed");
                    }, _cts.Token).ConfigureAwait(false);

                    // Clears the loop source so a later unexpected close can start a new loop. The
                    // null-conditional calls cover DisconnectAsync having cleared it already.
                    _cts?.Cancel();
                    _cts?.Dispose();
                    _cts = null;
                }
            };

            // The async lambda is passed as an Action, so SignalR's call returns at the first
            // await while the rest of the handler continues on its own.
            _connection.On<UIEvent>("Event", new Action<UIEvent>(async @event =>
            {
                // Each local reset task waits _delay, then, unless its token was cancelled in the
                // meantime, clears its flag and raises its event with false. The token is checked
                // only after the delay, so a replaced timer still sleeps the full 30 seconds and
                // then returns silently.
                async Task cancelEditRequestReplyResetTask(CancellationToken token)
                {
                    await Task.Delay(_delay);

                    if (token.IsCancellationRequested)
                        return;

                    _isCancelEditRequestReply = false;
                    await CancelEditRequestReply?.Invoke(_server, _cancelEditRequestReplyProjectGuid, false, default);
                }

                async Task cancelEditRequestResetTask(CancellationToken token)
                {
                    await Task.Delay(_delay).ConfigureAwait(false);

                    if (token.IsCancellationRequested)
                        return;

                    await CancelEditRequest?.Invoke(_server, _cancelEditRequestProjectGuid, false, default);
                    _isCancelEditRequest = false;
                }

                async Task fileChangeNotificationResetTask(CancellationToken token)
                {
                    await Task.Delay(_delay).ConfigureAwait(false);

                    if (token.IsCancellationRequested)
                        return;

                    _isFileChangeNotification = false;
                    await FileChanged?.Invoke(_server, _fileChangedProjectGuid, false, default);
                }

                async Task linkCreatedNotificationResetTask(CancellationToken token)
                {
                    await Task.Delay(_delay).ConfigureAwait(false);

                    if (token.IsCancellationRequested)
                        return;

                    await LinkCreated?.Invoke(_server, _linkCreatedProjectGuid, false, default);
                    _isLinkCreatedNotification = false;
                }

                async Task agreementCreatedNotificationResetTask(CancellationToken token)
                {
                    await Task.Delay(_delay).ConfigureAwait(false);

                    if (token.IsCancellationRequested)
                        return;

                    await AgreementCreated?.Invoke(_server, _agreementCreatedProjectGuid, false, default);
                    _isAgreementCreatedNotification = false;
                }

                // Logs every incoming event before dispatch when debug output is on.
                if (DefaultSettings.IsDebugEnabled)
                    Debug($"{nameof(Name.UIEvent)}: event={@event}");

                string name = @event.Name;

                switch (name)
                {
                    // Ends every pending notification early. For each flag that is set, the timer
                    // is cancelled, the flag is cleared, and the event is raised with false if the
                    // project is still mounted.
                    case nameof(Name.NewMessagesEvent):
                        {
                            if (_isCancelEditRequest)
                            {
                                // Cancelling first keeps the timer from raising the same event
                                // again once its 30 seconds pass.
                                if (_ctsCancelEditRequests is not null)
                                {
                                    _ctsCancelEditRequests.Cancel();
                                    _ctsCancelEditRequests.Dispose();
                                    _ctsCancelEditRequests = null;
                                }

                                _isCancelEditRequest = false;

                                // Checks the mount again because the project may have been
                                // unmounted since the Notify; if it is no longer mounted, the flag
                                // is cleared without raising anything.
                                if (await _mediator.Send(new IsMountedCommand(_cancelEditRequestProjectGuid)).ConfigureAwait(false))
                                {
                                    await CancelEditRequest?.Invoke(_server, _cancelEditRequestProjectGuid, false, default);
                                }
                            }

                            if (_isCancelEditRequestReply)
                            {
                                if (_ctsCancelEditReplies is not null)
                                {
                                    _ctsCancelEditReplies.Cancel();
                                    _ctsCancelEditReplies.Dispose();
                                    _ctsCancelEditReplies = null;
                                }

                                _isCancelEditRequestReply = false;

                                if (await _mediator.Send(new IsMountedCommand(_cancelEditRequestReplyProjectGuid)).ConfigureAwait(false))
                                {
                                    await CancelEditRequestReply?.Invoke(_server, _cancelEditRequestReplyProjectGuid, false, default);
                                }
                            }

                            if (_isFileChangeNotification)
                            {
                                if (_ctsFileChangeNotification is not null)
                                {
                                    _ctsFileChangeNotification.Cancel();
                                    _ctsFileChangeNotification.Dispose();
                                    _ctsFileChangeNotification = null;
                                }

                                _isFileChangeNotification = false;

                                if (await _mediator.Send(new IsMountedCommand(_fileChangedProjectGuid)).ConfigureAwait(false))
                                {
                                    await FileChanged?.Invoke(_server, _fileChangedProjectGuid, false, default);
                                }
                            }

                            if (_isLinkCreatedNotification)
                            {
                                if (_ctsLinkCreatedNotification is not null)
                                {
                                    _ctsLinkCreatedNotification.Cancel();
                                    _ctsLinkCreatedNotification.Dispose();
                                    _ctsLinkCreatedNotification = null;
                                }

                                _isLinkCreatedNotification = false;

                                if (await _mediator.Send(new IsMountedCommand(_linkCreatedProjectGuid)).ConfigureAwait(false))
                                {
                                    await LinkCreated?.Invoke(_server, _linkCreatedProjectGuid, false, default);
                                }
                            }

                            if (_isAgreementCreatedNotification)
                            {
                                if (_ctsAgreementCreatedNotification is not null)
                                {
                                    _ctsAgreementCreatedNotification.Cancel();
                                    _ctsAgreementCreatedNotification.Dispose();
                                    _ctsAgreementCreatedNotification = null;
                                }

                                _isAgreementCreatedNotification = false;

                                if (await _mediator.Send(new IsMountedCommand(_agreementCreatedProjectGuid)).ConfigureAwait(false))
                                {
                                    await AgreementCreated?.Invoke(_server, _agreementCreatedProjectGuid, false, default);
                                }
                            }

                            break;
                        }
                    // Notify texts are ';'-separated and dispatched by prefix; each accepted kind
                    // records its project and restarts that kind's timer.
                    case nameof(Name.Notify):
                        {
                            // The text comes from the Message property of the event's Data
                            // payload.
                            string message = @event.Data.Value<string>(nameof(SimpleMessage.Message));

                            // This prefix must be tested before "CancelEditRequest", since every
                            // reply text also starts with the shorter prefix; swapping the two
                            // tests would send replies into the request branch.
                            if (message.StartsWith("CancelEditRequestReply"))
                            {
                                // For example, "CancelEditRequestReply;hostA;guid1" splits into
                                // three parts: host hostA at index 1 and project guid1 at index 2.
                                // A text with an extra ';' gives four parts and is rejected.
                                string[] args = message.Split(';');

                                if (args.Length != 3)
                                {
                                    Warn($"{@event.Name}: msg={message} - invalid argument count");

                                    // Returning ends the whole handler for this event, so a
                                    // malformed text raises nothing and changes no state.
                                    return;
                                }

                                string projGuid = args[2];

                                // Skips texts whose host equals this machine's FQDN, and projects
                                // not mounted here. Because of &&, the mediator is not queried
                                // when the host matches.
                                if (MachineHelper.FQDN != args[1]
                                    && await _mediator.Send(new IsMountedCommand(projGuid)).ConfigureAwait(false))
                                {

                                    _cancelEditRequestReplyHostName = args[1];
                                    _cancelEditRequestReplyProjectGuid = projGuid;
                                    _isCancelEditRequestReply = true;

                                    // Restarts the timer: the old source is cancelled so its
                                    // pending task returns without raising, and a fresh one is
                                    // created.
                                    if (_ctsCancelEditReplies is not null)
                                    {
                                        _ctsCancelEditReplies.Cancel();
                                        _ctsCancelEditReplies.Dispose();
                                        _ctsCancelEditReplies = null;
                                    }

                                    _ctsCancelEditReplies = new CancellationTokenSource();

                                    // The token is copied into a local before Task.Run, so the
                                    // task keeps its own token after the field is replaced or set
                                    // to null.
                                    CancellationToken replyToken = _ctsCancelEditReplies.Token;
                                    // Not awaited; the timer runs in the background while the
                                    // handler returns.
                                    Task.Run(() => cancelEditRequestReplyResetTask(replyToken), replyToken)
                                        .ConfigureAwait(false);
                                }
                            }
                            else if (message.StartsWith("CancelEditRequest"))
                            {
                                string[] args = message.Split(';');

                                if (args.Length != 3)
                                {
                                    Warn($"{@event.Name}: msg={message} - invalid argument count");

                                    return;
                                }

                                string projGuid = args[2];

                                // Same rule as for replies: texts from this machine's own host and
                                // projects not mounted here are ignored.
                                if (MachineHelper.FQDN != args[1]
                                    && await _mediator.Send(new IsMountedCommand(projGuid)).ConfigureAwait(false))
                                {
                                    _cancelEditRequestHostName = args[1];
                                    _cancelEditRequestProjectGuid = projGuid;
                                    _isCancelEditRequest = true;

                                    if (_ctsCancelEditRequests is not null)
                                    {
                                        _ctsCancelEditRequests.Cancel();
                                        _ctsCancelEditRequests.Dispose();
                                        _ctsCancelEditRequests = null;
                                    }

                                    _ctsCancelEditRequests = new CancellationTokenSource();

                                    CancellationToken requestToken = _ctsCancelEditRequests.Token;
                                    Task.Run(() => cancelEditRequestResetTask(requestToken), requestToken)
                                        .ConfigureAwait(false);
                                }
                            }
                            else if (message.StartsWith("FileChange"))
                            {
                                string[] args = message.Split(';');

                                // For example, "FileChange;guid1" splits into two parts with the
                                // project at index 1. There is no host part, so notices from this
                                // machine are accepted too.
                                if (args.Length != 2)
                                {
                                    Warn($"{@event.Name}: msg={message} - invalid argument count");

                                    return;
                                }

                                string projGuid = args[1];

                                // Only projects mounted here are tracked; any other project is
                                // ignored without a warning.
                                if (await _mediator.Send(new IsMountedCommand(projGuid)).ConfigureAwait(false))
                                {
                                    _fileChangedProjectGuid = projGuid;
                                    _isFileChangeNotification = true;

                                    if (_ctsFileChangeNotification is not null)
                                    {
                                        _ctsFileChangeNotification.Cancel();
                                        _ctsFileChangeNotification.Dispose();
                                        _ctsFileChangeNotification = null;
                                    }

                                    _ctsFileChangeNotification = new CancellationTokenSource();

                                    CancellationToken fileChangeToken = _ctsFileChangeNotification.Token;
                                    Task.Run(() => fileChangeNotificationResetTask(fileChangeToken), fileChangeToken)
                                        .ConfigureAwait(false);
                                }
                            }
                            else if (message.StartsWith("LinkCreated"))
                            {
                                string[] args = message.Split(';');

                                // Same two-part layout as FileChange, for example
                                // "LinkCreated;guid1".
                                if (args.Length != 2)
                                {
                                    Warn($"{@event.Name}: msg={message} - invalid argument count");

                                    return;
                                }

                                string projGuid = args[1];

                                if (await _mediator.Send(new IsMountedCommand(projGuid)).ConfigureAwait(false))
                                {
                                    _linkCreatedProjectGuid = projGuid;
                                    _isLinkCreatedNotification = true;

                                    if (_ctsLinkCreatedNotification is not null)
                                    {
                                        _ctsLinkCreatedNotification.Cancel();
                                        _ctsLinkCreatedNotification.Dispose();
                                        _ctsLinkCreatedNotification = null;
                                    }

                                    _ctsLinkCreatedNotification = new CancellationTokenSource();

                                    CancellationToken linkCreatedToken = _ctsLinkCreatedNotification.Token;
                                    Task.Run(() => linkCreatedNotificationResetTask(linkCreatedToken), linkCreatedToken)
                                        .ConfigureAwait(false);
                                }
                            }
                            else if (message.StartsWith("AgreementCreated"))
                            {
                                string[] args = message.Split(';');

                                // Same two-part layout, for example "AgreementCreated;guid1".
                                if (args.Length != 2)
                                {
                                    Warn($"{@event.Name}: msg={message} - invalid argument count");

                                    return;
                                }

                                string projGuid = args[1];

                                if (await _mediator.Send(new IsMountedCommand(projGuid)).ConfigureAwait(false))
                                {
                                    _agreementCreatedProjectGuid = projGuid;
                                    _isAgreementCreatedNotification = true;

                                    if (_ctsAgreementCreatedNotification is not null)
                                    {
                                        _ctsAgreementCreatedNotification.Cancel();
                                        _ctsAgreementCreatedNotification.Dispose();
                                        _ctsAgreementCreatedNotification = null;
                                    }

                                    _ctsAgreementCreatedNotification = new CancellationTokenSource();

                                    CancellationToken agreementCreatedToken = _ctsAgreementCreatedNotification.Token;
                                    Task.Run(() => agreementCreatedNotificationResetTask(agreementCreatedToken), agreementCreatedToken)
                                        .ConfigureAwait(false);
                                }
                            }
                            else
                            {
                                // Any other Notify text is passed through unparsed.
                                Message?.Invoke(_server, null, message);
                            }

                            break;
                        }
                    // Event names other than NewMessagesEvent and Notify are only logged as
                    // warnings.
                    default:
                        Warn("Новый тип сообщения от SignalR: " + @event.Name);
                        break;
                }
            }));
        }

        /// <summary>
        /// Returns true once StartAsync completes and false after logging any exception, including
        /// cancellation through ct, so callers test the result instead of catching. The reconnect
        /// loop passes false for configureAwait.
        /// </summary>
        public async Task<bool> ConnectAsync(bool configureAwait = true,
            CancellationToken ct = default(CancellationToken))
        {
            try
            {
                await _connection.StartAsync(ct).ConfigureAwait(configureAwait);

                if (DefaultSettings.IsDebugEnabled)
                    Debug("ConnectAsync: successfully connected");

                return true;
            }
            catch (Exception e)
            {
                Error( e, "ConnectAsync: не удалось подключиться к SignalR хабу");

                return false;
            }
        }

        public async Task DisconnectAsync(bool configureAwait = true, CancellationToken ct = default(CancellationToken))
        {
            // This must be set before StopAsync, because stopping a connected hub raises Closed
            // and the handler reads this flag to skip the reconnect. Stopping a connection that
            // is not connected raises no Closed, so the flag stays clear then.
            _isForceDisconnect = _connection.State == HubConnectionState.Connected;

            try
            {
                // Cancels and clears the reconnect loop first, so it cannot restart the connection
                // once it has been stopped. Clearing the field lets a later unexpected close start
                // a new loop.
                if (_cts is not null && !_cts.IsCancellationRequested)
                {
                    _cts.Cancel();
                    _cts.Dispose();
                    _cts = null;
                }

                // Any failure here is logged and not rethrown, so callers cannot tell from the
                // call whether the stop succeeded.
                await _connection.StopAsync(ct).ConfigureAwait(configureAwait);

                if (DefaultSettings.IsDebugEnabled)
                    Debug("DisconnectAsync: successfully dicconnected");
            }
            catch (Exception e)
            {
                Error(e, "DisconnectAsync: не удалось отключиться от SignalR хаба");
            }
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await, before the connection
        /// has finished disposing.
        /// </summary>
        public async void Dispose()
        {
            // Cancels a running reconnect loop. Unlike DisconnectAsync, the field is not set to
            // null here.
            if (_cts is not null && !_cts.IsCancellationRequested)
            {
                _cts.Cancel();
                _cts.Dispose();
            }

            // Set whatever the connection state is, so any Closed raised while disposing is
            // treated as intentional and starts no reconnect.
            _isForceDisconnect = true;
            await _connection.DisposeAsync();
            
            if (DefaultSettings.IsDebugEnabled)
                Debug("Dispose");
        }
    }
}
