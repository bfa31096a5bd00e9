/*
 * Handles the MediatR command that re-authorizes against a server with a stored refresh token. It
 * passes the command's server and login to AuthorizationService and returns that service's result
 * unchanged.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    public class AuthWithRefreshTokenCommandHandler : Loggable, IRequestHandler<AuthWithRefreshTokenCommand, AuthorizationResult>
    {
        private readonly AuthorizationService _authorizationService;

        public AuthWithRefreshTokenCommandHandler(AuthorizationService authorizationService, ILogger<AuthWithRefreshTokenCommandHandler> logger)
            : base(logger)
        {
            _authorizationService = authorizationService;
        }

        public async Task<AuthorizationResult> Handle(AuthWithRefreshTokenCommand command, CancellationToken ct)
        {
            var result = await _authorizationService.AuthorizeWithRefreshTokenAsync(command.Server, command.Login, configureAwait: false, ct).ConfigureAwait(false);
            // The result is logged only when DefaultSettings.IsDebugEnabled is true, that is, when
            // Program.GetLogLevel() is below 2.
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(Handle)}: command={command} - returns {result}");
            return result;

        }
    }
}
