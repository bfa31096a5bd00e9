/*
 * MediatR request with a server, project GUID and CancelEditRequest, answered with a bool.
 */
using MediatR;
namespace lanneren.Drive;

public record CancelEditRequestApproveCommand(string Server,
                                              string ProjectGuid,
                                              CancelEditRequest Request): IRequest<bool>
{
    /// <summary>
    /// Explicit get/set replaces the record's init-only property, so callers can reassign it after
    /// construction.
    /// </summary>
    public string Server { get; set; } = Server;
    public string ProjectGuid { get; set; } = ProjectGuid;
    public CancelEditRequest Request { get; set; } = Request;
}
