/*
 * MediatR request carrying project and object GUIDs, answered with a string.
 */
using MediatR;
namespace lanneren.Drive;

public record GetVirtualPathByGuidCommand(string ProjectGuid, string ObjectGuid): IRequest<string>
{
    public string ProjectGuid { get; set; } = ProjectGuid;
    public string ObjectGuid { get; set; } = ObjectGuid;
}
