/*
 * Stores one string per file, as UTF-8, in the current user's isolated storage for this assembly,
 * under 'data.dat' unless another name is given. Write, read, delete and the existence check each
 * open the store anew, so they share only the file name.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;

namespace lanneren.Drive
{
  public static class IsolatedStorageHelper
  {
    private const string _isolatedStorageFile = @"data.dat";

    public static void WriteToIsolatedStorage(string s, string fileName = _isolatedStorageFile)
    {
      var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();
      // FileMode.Create truncates any earlier content, so each write replaces the whole value.
      using (var isoStream = isoStore.OpenFile(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
      {
        var data = Encoding.UTF8.GetBytes(s);
        isoStream.Write(data, 0, data.Length);
        isoStream.Flush();
        isoStream.Close();
      }
    }

    public static string ReadFromIsolatedStorage(string fileName = _isolatedStorageFile)
    {
      var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();
      // A missing file reads as null rather than throwing.
      if (!isoStore.FileExists(fileName))
        return null;

      byte[] data;
      using (var isoStream = isoStore.OpenFile(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        data = new byte[isoStream.Length];
        isoStream.Read(data, 0, data.Length);
        isoStream.Close();
      }
      return Encoding.UTF8.GetString(data);
    }

    public static void DeleteData(string fileName = _isolatedStorageFile)
    {
      var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();
      // Deleting a file that is absent does nothing.
      if (isoStore.FileExists(fileName))
      {
        isoStore.DeleteFile(fileName);
      }
    }

    public static bool IsIsolatedStorageFileExists(string fileName = _isolatedStorageFile)
    {
      var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();
      return isoStore.FileExists(fileName);
    }
  }
}
