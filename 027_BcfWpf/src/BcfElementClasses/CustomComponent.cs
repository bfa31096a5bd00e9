/*
 * Serializable record of one component reference, with six string properties: originating system,
 * authoring tool id, color, IFC Guid, selected and visible. Each setter only stores a changed
 * value and raises no change notification. Nothing checks the text, so even Selected and Visible
 * accept any string, including null.
 */
using System;

namespace BcfElementClasses
{
   [Serializable]
   public class CustomComponent
   {
      private string m_originatingSystem = null;
      public string OriginatingSystem
      {
         get => m_originatingSystem;
         set
         {
            if (m_originatingSystem != value)
            {
               m_originatingSystem = value;
            }
         }
      }
      private string m_authoringToolId = null;
      public string AuthoringToolId
      {
         get => m_authoringToolId;
         set
         {
            if (m_authoringToolId != value)
            {
               m_authoringToolId = value;
            }
         }
      }
      private string m_color = null;
      public string Color
      {
         get => m_color;
         set
         {
            if (m_color != value)
            {
               m_color = value;
            }
         }
      }
      /// <summary>
      /// Stored as raw text. No check is made on its length or format.
      /// </summary>
      private string m_ifcGuid = null;
      public string IfcGuid
      {
         get => m_ifcGuid;
         set
         {
            if (m_ifcGuid != value)
            {
               m_ifcGuid = value;
            }
         }
      }
      private string m_selected = null;
      public string Selected
      {
         get => m_selected;
         set
         {
            if (m_selected != value)
            {
               m_selected = value;
            }
         }
      }
      private string m_visible = null;
      public string Visible
      {
         get => m_visible;
         set
         {
            if (m_visible != value)
            {
               m_visible = value;
            }
         }
      }
   }
}
