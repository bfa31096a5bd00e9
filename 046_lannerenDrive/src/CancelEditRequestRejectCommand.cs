/*
 * MediatR request with a server and CancelEditRequest, answered with a bool; unlike the approve
 * command, it carries no project GUID.
 */
using MediatR;
namespace lanneren.Drive;

public record CancelEditRequestRejectCommand(string Server,
                                             CancelEditRequest Request): IRequest<bool>
{
    public string Server { get; set; } = Server;
    public CancelEditRequest Request { get; set; } = Request;
}
