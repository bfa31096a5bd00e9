/*
 * Carries a model query made of a file path, a file hash, a list of IFC type names and a list of
 * integer IFC ids. Both lists start empty rather than null, but their setters accept any
 * replacement, including null.
 */
using System.Collections.Generic;

namespace Pelvira.Bim
{
   public class JsModelQuery
   {
      string m_filePath;
      string m_fileHash;
      List<string> m_ifcTypes;
      List<int> m_ifcIds;

      public JsModelQuery()
      {
         m_filePath = "";
         m_fileHash = "";
         m_ifcTypes = new List<string>();
         m_ifcIds = new List<int>();
      }

      public string FilePath
      {
         get { return m_filePath; }
         set { m_filePath = value; }
      }
      public string FileHash
      {
         get { return m_fileHash; }
         set { m_fileHash = value; }
      }
      public List<string> IfcTypes
      {
         get { return m_ifcTypes; }
         set { m_ifcTypes = value; }
      }
      public List<int> IfcIds
      {
         get { return m_ifcIds; }
         set { m_ifcIds = value; }
      }
   }
}
