/*
 * Item kinds; only the DriveItemType members carry Russian display labels through Description.
 */
using System.ComponentModel;

namespace lanneren.Drive.DataTransferObjects
{
    public enum DiskItemType
    {
        Directory,
        File
    }

    public enum DriveItemType
    {
        [Description("Папка")]
        Directory,

        [Description("Файл")]
        ProjectFile
    }
}
