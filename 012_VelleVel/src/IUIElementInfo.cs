/*
 * Describes one UI element; CLIMenu gives elements with IdCommand 0 a generated command ID.
 */
using System.ComponentModel;

namespace VelleVel
{
    public interface IUiElementInfo
    {
        string LocalName { get; }
        string ConsoleAbbreviation { get; }
        int IdCommand { get; }
        string Category { get; }
        bool IsVisible { get; }
    }
}
