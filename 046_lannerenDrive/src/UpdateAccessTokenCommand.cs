/*
 * Server-only MediatR request with no response value, shaped like TurnOfflineModeOnCommand.
 */
using MediatR;
namespace lanneren.Drive;

public record UpdateAccessTokenCommand(string Server): IRequest
{
    public string Server { get; set; } = Server;
}
