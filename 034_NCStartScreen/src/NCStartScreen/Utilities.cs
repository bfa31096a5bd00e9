/*
 * Static helpers for copying, deleting and sizing folders, for joining paths, and for checking
 * address strings parsed as absolute URIs. CopyDir creates each target folder, hands its files to
 * CopyFilesInDirs and then recurses into subfolders, and both use one list of exact paths to skip.
 * The address helpers share one parse step and return an empty string or false for empty,
 * unparsable or relative input. Their string results come back lowercased so they can be compared
 * directly.
 */
using System;
using System.Collections.Generic;

namespace NCStartScreen
{
    public class UploaderTaskParam
    {
        public string GUID;
        public string SN;
    }

    public class Utilities
    {
        public static void CopyDir(string src, string dst, bool recursive, bool overwrite, List<string> exceptList = null)
        {
            if(System.IO.Directory.Exists(src))
            {
                // The match is exact and case-sensitive, so an entry must be spelled like the path
                // built here; a skipped folder is skipped with everything under it.
                if( exceptList != null && exceptList.Contains(src) )
                {
                    return;
                }

                try
                {
                    System.IO.Directory.CreateDirectory(dst);
                }
                catch (Exception)
                {
                    // If the target folder cannot be created, nothing under this source folder is
                    // copied.
                    return;
                }



                CopyFilesInDirs(src, dst, overwrite, exceptList);

                if (recursive)
                {
                    foreach (string subdir in System.IO.Directory.GetDirectories(src))
                    {
                        // GetDirectories returns paths that start with src, so the tail is the
                        // relative part: src "C:\a", subdir "C:\a\b" and dst "D:\x" give "D:\x\b".
                        string subdst = dst + subdir.Substring(src.Length);
                        CopyDir(subdir, subdst, recursive, overwrite, exceptList);
                    }
                }
            }
        }

        public static void CopyFilesInDirs(string srcdir, string dstdir, bool overwrite, List<string> exceptList = null)
        {
            if (System.IO.Directory.Exists(srcdir))
            {
                System.IO.Directory.CreateDirectory(dstdir);

                foreach (string file in System.IO.Directory.GetFiles(srcdir))
                {
                    // Files are compared by the full path GetFiles returns, the folder path joined
                    // with the file name.
                    if (exceptList == null || !exceptList.Contains(file))
                    {
                        string fileName = System.IO.Path.GetFileName(file);
                        string dst = System.IO.Path.Combine(dstdir, fileName);
                        try
                        {
                            // With overwrite false an existing target makes Copy throw; that or
                            // any other failure skips only this file.
                            System.IO.File.Copy(file, dst, overwrite);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        public static void RemoveDir(string dir, bool recursive)
        {
            if (System.IO.Directory.Exists(dir))
            {
                try
                {
                    // Without recursive a non-empty folder cannot be deleted; the exception is
                    // caught and the folder stays.
                    System.IO.Directory.Delete(dir, recursive);
                }
                catch (Exception)
                {
                }
            }
        }

        public static string CombinePaths(string dir, string file)
        {
            // Both separators become the system's one (a backslash on Windows).
            char sep = System.IO.Path.DirectorySeparatorChar;
            dir = dir.Replace('/', sep).Replace('\\', sep);
            file = file.Replace('/', sep).Replace('\\', sep);

            // An empty dir gets no separator, so the result is then the file part alone.
            if (dir.Length > 0 && dir[dir.Length-1] != sep)
            {
                dir += sep;
            }

            // Path.Combine returns the second part alone when it is rooted, so one leading
            // separator is dropped. For example, "C:/a" and "/b/c.txt" give "C:\a\b\c.txt".
            if (file.Length > 0 && file[0] == sep)
            {
                file = file.Substring(1);
            }

            return System.IO.Path.Combine(dir, file);
        }

        public static string GetLocalPathOfAddress(string addr)
        {
            string result = "";
            Uri uri;
            // Relative addresses parse but fail the IsAbsoluteUri check, so they give the empty
            // result like unparsable ones.
            if (!string.IsNullOrEmpty(addr) && Uri.TryCreate(addr, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri)
            {
                result = uri.LocalPath.ToLowerInvariant();
            }
            return result;
        }

        public static bool CheckAddressIsLocal(string addr)
        {
            bool result = false;
            Uri uri;
            if (!string.IsNullOrEmpty(addr) && Uri.TryCreate(addr, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri)
            {
                result = string.IsNullOrEmpty(uri.Host);
            }
            return result;
        }

        public static bool CheckAddressIsFile(string addr)
        {
            bool result = false;
            Uri uri;
            if (!string.IsNullOrEmpty(addr) && Uri.TryCreate(addr, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri)
            {
                result = uri.IsFile;
            }
            return result;
        }

        public static string GetNormalizedAddress(string addr)
        {
            string result = "";
            Uri uri;
            if (!string.IsNullOrEmpty(addr) && Uri.TryCreate(addr, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri)
            {
                if (!string.IsNullOrEmpty(uri.Host))
                {
                    result = uri.AbsoluteUri.ToLowerInvariant();
                }
                else
                {
                    result = uri.LocalPath.ToLowerInvariant();
                }
            }
            return result;
        }

        public static long GetDirSize(string path)
        {
            // -1 marks a missing folder, so an existing empty folder (0) can be told apart from
            // it.
            long result = -1;
            if (System.IO.Directory.Exists(path))
            {
                result = 0;
                System.IO.DirectoryInfo dir = new(path);
                foreach (System.IO.FileInfo fInfo in dir.GetFiles("*", System.IO.SearchOption.AllDirectories))
                {
                    result += fInfo.Length;
                }
            }
            return result;
        }

        public static bool IsContainsInSeparatedString(string str, string sepstr, string[] separators, bool casesens = false)
        {
            // Empty pieces are dropped, so "a;;b" split on ";" gives just "a" and "b".
            string[] list = sepstr.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            if (casesens)
            {
                foreach (string item in list)
                {
                    if( item == str)
                        return true;
                }
            }
            else
            {
                // Both sides are lowercased: str "B" against "a;b" split on ";" finds "b" and
                // returns true.
                string istr = str.ToLowerInvariant();
                foreach (string item in list)
                {
                    if (item.ToLowerInvariant() == istr)
                        return true;
                }
            }

            return false;
        }
    }
}
