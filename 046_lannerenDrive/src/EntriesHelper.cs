/*
 * Reads and edits the per-folder '.nano/entries' XML file, which lists files by a 'name' child
 * under 'file' elements. One method checks whether a file's name is listed; the other deletes the
 * file from disk and then drops its entry. Both find the entries file from the directory of the
 * given path. A missing entries file is logged as a warning rather than thrown.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.IO;
using System.Xml;

namespace lanneren.Drive
{
  public class EntriesHelper : Loggable
  {
    public EntriesHelper(ILogger<EntriesHelper> logger) : base(logger)
    {
    }

    public bool IsFileExixtsInEntriesFile(string filePath)
    {
      var fileDir = Path.GetDirectoryName(filePath);
      var entriesFile = Path.Combine(fileDir, ".nano", "entries");
      if (!File.Exists(entriesFile))
      {
        Warn($"{nameof(IsFileExixtsInEntriesFile)}: filePath={filePath} - file does not exist, returns false");
        return false;
      }

      var xmlDoc = new XmlDocument();
      xmlDoc.Load(entriesFile);
      // The XPath 'files/file' is relative to the document, so it matches only when the root
      // element is named 'files'.
      foreach (XmlNode fileNode in xmlDoc.SelectNodes("files/file"))
      {
        // Names are compared with ordinal, case-sensitive equality, so 'Report.docx' does not
        // match 'report.docx'.
        if (Path.GetFileName(filePath).Equals(fileNode.SelectSingleNode("name").InnerText))
        {
          if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileExixtsInEntriesFile)}: filePath={filePath} - return true");
          return true;
        }
      }
      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileExixtsInEntriesFile)}: filePath={filePath} - return false");
      return false;
    }

    public void DeleteRenamedFile(string filePath)
    {
      if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(DeleteRenamedFile)}: filePath={filePath}");
      // A file missing on disk is not an error, and its entry is still removed. If the deletion
      // throws, the entry is kept, so the list still names the file.
      if (File.Exists(filePath))
      {
        try
        {
          File.Delete(filePath);
        }
        catch(System.Exception e)
        {
          Error(e, $"{nameof(DeleteRenamedFile)}: filePath={filePath} - не удалось удалить переименованный файл");
          return;
        }
      }

      var fileDir = Path.GetDirectoryName(filePath);
      var entriesFile = Path.Combine(fileDir, ".nano", "entries");
      if (!File.Exists(entriesFile))
      {
        Warn($"{nameof(DeleteRenamedFile)}: filePath={filePath} - file does not exist");
        return;
      }

      var xmlDoc = new XmlDocument();
      xmlDoc.Load(entriesFile);
      var root = xmlDoc.DocumentElement;
      XmlNode currentFileNode = null;
      // Here 'file' children are taken from the root element, whatever that element's name is.
      foreach (XmlNode fileNode in root.SelectNodes("file"))
      {
        // A node matches when its name equals the file name exactly. Only the first such node
        // is removed.
        if (Path.GetFileName(filePath).Equals(fileNode.SelectSingleNode("name").InnerText))
        {
          currentFileNode = fileNode;
          break;
        }
      }
      if (currentFileNode != null)
      {
        root.RemoveChild(currentFileNode);
        // The entries file is rewritten only when a node was removed.
        xmlDoc.Save(entriesFile);
      }
    }
  }
}
