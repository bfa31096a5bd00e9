/*
 * Collects element search criteria. Each setter stores its value and sets a bit in m_Mask, and the
 * mask tells which of the stored values apply. Bit 1 marks data type, 2 marks ID, 8 marks folder
 * and 64 marks IncludeSubfolders.
 */
using System.Collections.Generic;

namespace Pelvira.DataServices
{
  public class ElementFilter
  {
    public static ElementFilter Create()
    {
      return new ElementFilter();
    }

    /// <summary>
    /// The bits in use are 1 (data type or type list), 2 (ID), 8 (folder) and 64 (include
    /// subfolders).
    /// </summary>
    internal int m_Mask;
    internal long m_ID;
    internal int m_Class;
    internal int m_FolderId;
    internal ICollection<int> m_dataTypes;

    public ElementFilter()
    {
      m_Mask = 0;
    }

    public void Reset()
    {
      // Clears only the mask. The stored ID, class, folder and type list stay in place but no
      // longer count.
      m_Mask = 0;
    }

    public long ID
    {
      get { return m_ID; }
      set
      {
        m_ID = value;
        m_Mask |= 2;
      }
    }

    public int DataType
    {
      get { return m_Class; }
      set
      {
        m_Class = value;
        m_Mask |= 1;
      }
    }

    public void SetDataTypes(ICollection<int> dataTypes)
    {
        // Puts -1 in the single-type field, then turns the data type bit on for a list or off for
        // null. A mask of 2 with a list becomes 3; a mask of 3 with null becomes 2.
        m_Class = -1;
        m_dataTypes = dataTypes;
        int newMask = m_Mask | 1;
        m_Mask = newMask;
        if (dataTypes == null)
        {
            m_Mask = newMask & ~1;
        }
    }

    public int FolderID
    {
      get { return m_FolderId; }
      set
      {
        m_FolderId = value;
        m_Mask |= 8;
      }
    }

    public bool IncludeSubfolders
    {
      // Reads bit 6, whose value is 64. In the setter, -65 equals ~64, so "&= -65" clears only
      // that bit.
      get { return (m_Mask >> 6 & 1) != 0; }
      set
      {
        if (value)
          m_Mask |= 64;
        else
          m_Mask &= -65;
      }
    }
  }
}
