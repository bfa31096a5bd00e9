/*
 * Converts a document's virtual catalog paths to and from JSON text that starts with a quoted
 * folder-structure key and a colon. Import checks that BIM access and the IFC panel exist and that
 * the text starts with that tag. It then replaces the document's entry in Initializer.DocReps with
 * a fresh DocRep, cuts the text down to its JSON object and passes the deserialized path
 * dictionary to the panel to write into the document. Export reads the paths from the document's
 * DocRep and writes them after the same tag. Failures are logged and give false or an empty
 * string.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.BimControls;
using Pelvira.BimAccess;
using Pelvira.DatabaseServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DalmeDex.IFC
{
  /// <summary>
  /// Обработчик структуры каталогов для документов IFC
  /// </summary>
  public class IfcFolderStructureTool : INetBimDirectoryTool, IDisposable
  {
    /// <summary>
    /// The folder-structure constant in double quotes followed by a colon; Export writes it and
    /// Import rejects any text that does not begin with it.
    /// </summary>
    private string m_folderStructureTag = 
      string.Format("\"{0}\":", Pelvira.BimAccess.IfcConstants.FolderStructure);

    #region INetBimDirectoryTool Members

    public bool ImportDirStructure(McDocument doc, string sJsonStructure)
    {
      bool bRes = false;
      if (McDynamicBimAccess.GetAccess() == null)
        return bRes;
      var ifcPanel = Initializer.IfcPanelInstance;

      try
      {
        if (ifcPanel == null || doc == null || 
          string.IsNullOrEmpty(sJsonStructure) ||
          ! sJsonStructure.StartsWith(m_folderStructureTag))
        {
          return bRes;
        }

        McObjectId docId = doc.ID;

        // Work with DocReps from Initializer
        var docReps = Initializer.DocReps;
        // The document must already be registered. Its old DocRep is dropped and a new one is made
        // for the same id, so the old entry's state is lost even if a later step fails.
        if (docReps == null || ! docReps.ContainsKey(docId))
          return bRes;
        docReps.Remove(docId);
        var docRep = new DocRep(docId);
        if (docRep == null)
          return bRes;
        docReps.Add(docRep.Id, docRep);

        try
        {
          // Deserialize JSON structure
          int tmpPosition = sJsonStructure.IndexOf("{");
          // Removes the tag and everything before the first brace, so tag, newline and "{...}"
          // become just "{...}" for the deserializer.
          sJsonStructure = sJsonStructure.Remove(0, tmpPosition);
          var pathsDict = 
            JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(sJsonStructure);
          if (pathsDict == null)
            return bRes;
          if (ifcPanel.WriteVirtualCatalogPathsToDocument(doc, pathsDict))
          {
            try
            {
              // Folders are switched on only if at least one key is non-empty; a dictionary whose
              // only key is "" leaves IsShowFolders unchanged.
              if (pathsDict.Keys.ToList().Exists(x => x != string.Empty))
                docRep.IsShowFolders = true;
            }
            catch (Exception exc)
            {
              McContext.DebugOutputMessage(exc);
            }
            // Success depends only on the panel's write, not on whether folders were switched on.
            bRes = true;
          }
        }
        catch (Exception exc)
        {
          McContext.DebugOutputMessage(exc);
        }
      }
      catch (Exception exc)
      {
        McContext.DebugOutputMessage(exc);
      }
      return bRes;
    }

    public string ExportDirStructure(McDocument doc)
    {
      string sRes = string.Empty;
      var ifcPanel = Initializer.IfcPanelInstance;
      if (doc == null || ifcPanel == null)
        return sRes;
      var docReps = Initializer.DocReps;
      if (docReps == null ||
        ! docReps.ContainsKey(doc.ID))
      {
        return sRes;
      }
      var docRep = docReps[doc.ID];
      if (docRep == null || docRep.VirtualCatalogPathsGet() == null)
        return sRes;
      try
      {
        // сериализуем объект
        sRes = $"{m_folderStructureTag}\n{JsonConvert.SerializeObject(docRep.VirtualCatalogPathsGet(), Formatting.Indented)}";
        // Re-encodes the text as UTF-8 through Utils.ConvertString; a null result becomes an empty
        // string.
        sRes = Utils.ConvertString(sRes, Encoding.UTF8) ?? string.Empty;
      }
      catch (Exception exc)
      {
        McContext.DebugOutputMessage(exc);
      }
      return sRes;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    }

    #endregion
  }
}
