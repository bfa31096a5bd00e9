/*
 * MediatR request carrying only a virtual path, answered with a bool.
 */
using MediatR;
namespace lanneren.Drive;

public record IsObjectExistsInCurrentFolderCommand(string VirtualPath): IRequest<bool>
{
    public string VirtualPath { get; set; } = VirtualPath;
}
