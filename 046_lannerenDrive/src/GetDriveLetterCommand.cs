/*
 * MediatR request keyed by a project GUID, whose response is a string.
 */
using MediatR;
namespace lanneren.Drive;

public record GetDriveLetterCommand(string ProjectGuid): IRequest<string>
{
    public string ProjectGuid { get; set; } = ProjectGuid;
}
