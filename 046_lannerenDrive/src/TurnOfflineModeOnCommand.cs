/*
 * Server-only MediatR request; the plain IRequest means no response value comes back.
 */
using MediatR;
namespace lanneren.Drive;

public record TurnOfflineModeOnCommand(string Server): IRequest
{
    public string Server { get; set; } = Server;
}
