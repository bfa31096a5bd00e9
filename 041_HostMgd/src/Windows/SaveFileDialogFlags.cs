/*
 * Lists options for a save-file dialog. Each value is a distinct power of two, so several options
 * can be combined with bitwise OR.
 */
using HostMgd.ApplicationServices;
using System.Windows;
using System.Windows.Interop;
namespace HostMgd.Windows
{
    public enum SaveFileDialogFlags
    {
        AllowAnyExtension = 4,
        DefaultIsFolder = 16,
        DoNotTransferRemoteFiles = 64,
        DoNotWarnIfFileExist = 32,
        ForceDefaultFolder = 256,
        NoFtpSites = 512,
        NoShellExtensions = 1024,
        NoUrls = 128,
    }
}
