/*
 * MediatR request pairing a project GUID with a virtual path, answered with a string.
 */
using MediatR;
namespace lanneren.Drive;

public record GetExplorerPathCommand(string ProjectGuid, string VirtualPath): IRequest<string>
{
    public string ProjectGuid { get; set; } = ProjectGuid;
    public string VirtualPath { get; set; } = VirtualPath;
}
