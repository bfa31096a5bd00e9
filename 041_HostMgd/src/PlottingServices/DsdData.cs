/*
 * Models publishing sheet data through four types: DsdEntry sheets, an ArrayList-backed
 * DsdEntryCollection, a Dwf3dOptions pair of flags, and the DsdData container. Only
 * DsdEntryCollection and Dwf3dOptions keep real state. Each method and accessor of DsdEntry and
 * DsdData reports through Logger.Report under its own name and returns "", false, -1, null or
 * SheetType.OriginalDevice. As a result, GetDsdEntryCollection yields null and
 * SetDsdEntryCollection keeps nothing. A collection the caller builds and holds is the only place
 * entries persist.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.InteropServices;
using HostMgd.Internal.API;
using Teigha.Runtime;

namespace HostMgd.PlottingServices
{
  [Wrapper("AcPlDSDEntry")]
  public class DsdEntry : RXObject
  {
    /// <summary>
    /// Passing IntPtr.Zero to RXObject means no native object stands behind the entry.
    /// </summary>
    public DsdEntry() : base(IntPtr.Zero, true)
    { }

    /// <summary>
    /// Returns null rather than a copy, so a caller must check it before use.
    /// </summary>
    public DsdEntry Copy()
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// All the string properties behave alike: assigned values are dropped, so setting DwgName to
    /// "a.dwg" and reading it back gives "".
    /// </summary>
    public String DwgName
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }
    public String Layout
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }
    public String Nps
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }
    public String NpsSourceDwg
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }
    public String OriginalSheetPath
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }
    public String Title
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }
  };

  [Wrapper("AcPlDSDEntries")]
  public class DsdEntryCollection : Teigha.Runtime.DisposableWrapper, System.Collections.ICollection
  {
    /// <summary>
    /// Stores entries in insertion order. Add and Insert accept null, so enumeration and the
    /// indexer can yield null items.
    /// </summary>
    private System.Collections.ArrayList m_array;

    /// <summary>
    /// The flag becomes true only once the ArrayList exists. If allocation throws, the finally
    /// block disposes the half-built wrapper before the exception propagates.
    /// </summary>
    public DsdEntryCollection()
    {
      bool isDisposeOnly = false;
      try
      {
        m_array = new ArrayList();
        isDisposeOnly = true;
      }
      finally
      {
        if (!isDisposeOnly)
          Dispose(true);
      }
    }

    /// <summary>
    /// Nothing native is held, so there is nothing to release here.
    /// </summary>
    protected override void DeleteUnmanagedObject()
    {
    }

    /// <summary>
    /// This enumerates the ArrayList directly, so adding, inserting or removing entries during a
    /// foreach makes the next MoveNext throw InvalidOperationException.
    /// </summary>
    public virtual System.Collections.IEnumerator GetEnumerator()
    {
      return m_array.GetEnumerator();
    }

    public virtual int Count
    {
      get { return m_array.Count; }
    }

    /// <summary>
    /// An out-of-range get returns null and an out-of-range set is ignored. With three entries,
    /// this[5] gives null and this[-1] = e changes nothing.
    /// </summary>
    public DsdEntry this[int index]
    {
      get
      {
        if (index < 0 || index >= m_array.Count)
          return null;
        return (DsdEntry)m_array[index];
      }
      set
      {
        if (index < 0 || index >= m_array.Count)
          return;
        m_array[index] = value;
      }
    }

    /// <summary>
    /// Together with the null SyncRoot, this means a lock(SyncRoot) would throw
    /// ArgumentNullException. Threads sharing a collection need a lock object of their own.
    /// </summary>
    public bool IsSynchronized
    {
      get { return false; }
    }

    public void CopyTo(DsdEntry[] a, int index)
    {
      CopyToSelf(a, index);
    }

    /// <summary>
    /// Both CopyTo overloads share CopyToSelf, so typed and untyped arrays follow the same index
    /// rules.
    /// </summary>
    public virtual void CopyTo(System.Array a, int index)
    {
      CopyToSelf(a, index);
    }

    /// <summary>
    /// Returns the position the entry was appended at, which equals Count before the call.
    /// </summary>
    public int Add(DsdEntry value)
    {
      return m_array.Add(value);
    }

    public void Clear()
    {
      m_array.Clear();
    }

    /// <summary>
    /// index must lie in 0..Count, or ArrayList throws ArgumentOutOfRangeException. Unlike the
    /// indexer, there is no silent clamp here.
    /// </summary>
    public void Insert(int index, DsdEntry value)
    {
      m_array.Insert(index, value);
    }

    public void RemoveAt(int index)
    {
      // index must lie in 0..Count-1, or ArgumentOutOfRangeException is thrown.
      m_array.RemoveAt(index);
    }

    #region ICollection Members
    object System.Collections.ICollection.SyncRoot { get { return null; } }
    #endregion

    /// <summary>
    /// index is both the first source entry and the destination offset. With five entries and index
    /// 2, entries 2 to 4 land in a[2] to a[4], and a[0] and a[1] stay untouched. An empty
    /// collection returns without touching a.
    /// </summary>
    private void CopyToSelf(System.Array a, int index)
    {
      if (Count == 0)
        return;

      // A negative index is clamped to 0. An index at or past Count is clamped to Count - 1, so
      // with five entries an index of 9 copies only the last entry, into a[4].
      int idx_start = ((index < 0) ? 0 : index);
      if (idx_start >= Count)
        idx_start = Count - 1;
      // The staging array holds just the entries from idx_start on. With five entries and start 2,
      // its length is 3.
      System.Array ra = new DsdEntry[Count - idx_start];
      // Starting at -1 makes the first increment give 0 for the first entry, so i matches each
      // entry's position.
      int i = -1;
      System.Collections.IEnumerator e = GetEnumerator();
      if (e.MoveNext())
      {
        do
        {
          i++;
          // Entries before the start are skipped. The others go to position i - idx_start in the
          // staging array.
          if (i >= idx_start)
            ra.SetValue(((DsdEntry)e.Current), i - idx_start);
        } while (e.MoveNext());
      }
      // The destination must reach at least idx_start + (Count - idx_start), that is Count
      // elements, and accept DsdEntry. Otherwise Array.CopyTo throws.
      ra.CopyTo(a, idx_start);
    }
  }

  /// <summary>
  /// Holds two independent flags in plain fields. Its constructors are internal, so outside code
  /// can only change an instance it is handed.
  /// </summary>
  [Wrapper("AcPublish3DDwfOptions")]
  public class Dwf3dOptions
  {
    /// <summary>
    /// The U1 attributes only govern how each bool is marshalled, as a single byte, in interop
    /// calls. A managed call is unaffected.
    /// </summary>
    internal Dwf3dOptions([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool groupByXrefHierarchy, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool publishWithMaterials)
    {
      m_GroupByXrefHierarchy = groupByXrefHierarchy;
      m_PublishWithMaterials = publishWithMaterials;
    }

    /// <summary>
    /// Both flags default to false.
    /// </summary>
    internal Dwf3dOptions()
    {
      m_GroupByXrefHierarchy = false;
      m_PublishWithMaterials = false;
    }

    public bool GroupByXrefHierarchy
    {
      get { return m_GroupByXrefHierarchy; }
      [param:MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { m_GroupByXrefHierarchy = value; }
    }

    public bool PublishWithMaterials
    {
      get { return m_PublishWithMaterials; }
      [param:MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { m_PublishWithMaterials = value; }
    }

    private bool m_GroupByXrefHierarchy;
    private bool m_PublishWithMaterials;
  }

  [Wrapper("NcPlDSDData")]
  sealed public class DsdData : RXObject
  {
    /// <summary>
    /// As with DsdEntry, IntPtr.Zero means no native object backs the data.
    /// </summary>
    public DsdData() : base(IntPtr.Zero, true)
    { }

    public DsdData Copy()
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// Returns null, so enumerating the result without a null check throws NullReferenceException.
    /// </summary>
    public DsdEntryCollection GetDsdEntryCollection()
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// No file is opened, so fileName is neither checked nor read.
    /// </summary>
    public void ReadDsd(System.String fileName)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// entries is not stored, so a later GetDsdEntryCollection still returns null.
    /// </summary>
    public void SetDsdEntryCollection(DsdEntryCollection entries)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Both SetUnrecognizedData overloads drop their arguments. The two Unrecognized properties
    /// below keep returning null.
    /// </summary>
    public void SetUnrecognizedData(System.Collections.Specialized.StringCollection sectionNames, System.Collections.Specialized.StringCollection sectionData)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void SetUnrecognizedData(System.String sectionName, System.String sectionData)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Nothing is written to fileName.
    /// </summary>
    public void WriteDsd(System.String fileName)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public System.String CategoryName
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public System.String DestinationName
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public Dwf3dOptions Dwf3dOptions
    {
      // Always null when read, and an assigned Dwf3dOptions is not kept.
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public bool IsHomogeneous
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public bool IsSheetSet
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public System.String LogFilePath
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    /// <summary>
    /// MajorVersion, MinorVersion and NoOfCopies all return -1, whatever value was set.
    /// </summary>
    public int MajorVersion
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return -1; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public int MinorVersion
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return -1; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public int NoOfCopies
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return -1; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    /// <summary>
    /// The assigned value is not stored anywhere, and reading gives "".
    /// </summary>
    public System.String Password
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public bool PlotStampOn
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public System.String ProjectPath
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public System.String SelectionSetName
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public System.String SheetSetName
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return ""; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public SheetType SheetType
    {
      // SheetType.OriginalDevice is returned however the property was set.
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return SheetType.OriginalDevice; }
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public StringCollection UnrecognizedDataSectionNames
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; }
    }

    public StringCollection UnrecognizedDataSections
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; }
    }

    public bool PromptForDwfName
    {
      get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }
  }
}
