/*
 * MediatR request keyed by a project GUID, answered with a bool.
 */
using MediatR;
namespace lanneren.Drive;

public record IsMountedCommand(string ProjectGuid): IRequest<bool>
{
    public string ProjectGuid { get; set; } = ProjectGuid;
}
