/*
 * MediatR request pairing a server and login, answered with an AuthorizationResult.
 */
using MediatR;
namespace lanneren.Drive;

public record AuthWithRefreshTokenCommand(string Server, string Login): IRequest<AuthorizationResult>;
