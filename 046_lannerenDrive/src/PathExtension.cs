/*
 * Removes a path's root, and a backslash left after it, when that root matches the backup folder's
 * root ignoring case; otherwise returns the path unchanged.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.IO;

public static class PathExtension
{
    public static string CutRootPath(this string path, string backupFolder)
    {
        var backupRoot = Path.GetPathRoot(backupFolder);
        var elementRoot = Path.GetPathRoot(path);

        if (backupRoot.Equals(elementRoot, StringComparison.OrdinalIgnoreCase))
        {
            path = path.Substring(backupRoot.Length);
            if (path.StartsWith(@"\"))
                path = path.Substring(1);
        }

        return path;
    }
}
