// Teigha .NET members and types that 028_lanrovo (Xbind, multiline-style dialogs) names and the Teigha
// stand-in does not otherwise hold: dictionary entries as DictionaryEntry and the dictionary's
// by-key indexer, linetype loading from a .lin file, cloning records into another database, the
// multileader and table style objects, block preview and unload state. No DWG reader stands
// here: ReadDwgFile refuses every file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  public partial struct DBDictionaryEntry
  {
    public static explicit operator DictionaryEntry(DBDictionaryEntry e) => new DictionaryEntry(e.Key, e.Value);
  }

  public partial class DBDictionary
  {
    /// <summary>The id under key (boxed), or null when the dictionary has no such key.</summary>
    public object this[string key] => Contains(key) ? (object)GetAt(key) : null;
  }

  public partial class BlockTableRecord
  {
    public bool IsUnloaded { get; set; }
    public bool HasPreviewIcon => false;
    public System.Drawing.Bitmap PreviewIcon => null;
  }

  public partial class MLeaderStyle : DBObject { public string Name { get; set; } = ""; }
  public partial class TableStyle : DBObject { public string Name { get; set; } = ""; }

  public sealed partial class Database
  {
    /// <summary>The stand-in has no DWG reader: a missing file is FileNotFound, any other is refused.</summary>
    public void ReadDwgFile(string fileName, FileShare shareMode, bool allowCPConversion, string password)
    {
      if (!File.Exists(fileName)) throw new Runtime.Exception(ErrorStatus.FileNotFound, fileName);
      throw new Runtime.Exception(ErrorStatus.NotImplementedYet, "No DWG reader: " + fileName);
    }

    /// <summary>Loads the linetype "*name,description" with its "A,dash,..." pattern line from a .lin file.</summary>
    public void LoadLineTypeFile(string linetypeName, string filename)
    {
      if (!File.Exists(filename)) throw new Runtime.Exception(ErrorStatus.FileNotFound, filename);
      string[] lines = File.ReadAllLines(filename);
      for (int i = 0; i < lines.Length; i++)
      {
        string l = lines[i].Trim();
        if (!l.StartsWith("*")) continue;
        int comma = l.IndexOf(',');
        string name = (comma < 0 ? l.Substring(1) : l.Substring(1, comma - 1)).Trim();
        if (!string.Equals(name, linetypeName, StringComparison.OrdinalIgnoreCase)) continue;
        var ltr = new LinetypeTableRecord { Name = name, AsciiDescription = comma < 0 ? "" : l.Substring(comma + 1).Trim() };
        if (i + 1 < lines.Length && lines[i + 1].TrimStart().StartsWith("A", StringComparison.OrdinalIgnoreCase))
          foreach (string d in lines[i + 1].Split(',').Skip1())
            if (double.TryParse(d.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) { ltr.NumDashes++; ltr.PatternLength += Math.Abs(v); }
        ((SymbolTable)LinetypeTableId.m_obj).AddInternal(ltr);
        return;
      }
      throw new Runtime.Exception(ErrorStatus.KeyNotFound, linetypeName);
    }

    /// <summary>Copies the objects into owner (a symbol table or dictionary of this database), blocks with
    /// their entities; with Ignore a record whose name owner already holds is kept and mapped to.</summary>
    public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
    {
      Database to = id.Database;
      foreach (ObjectId src in identifiers)
      {
        DBObject o = src.m_obj, copy = o.CopyState();
        copy.m_db = null; copy.m_mode = OpenMode.ForRead;
        ObjectId result;
        if (id.m_obj is SymbolTable table)
        {
          string name = ((SymbolTableRecord)o).m_name;
          if (table.Has(name) && cloning == DuplicateRecordCloning.Ignore) { mapping.Add(new IdPair(src, table[name], false, true, true)); continue; }
          result = table.AddInternal((SymbolTableRecord)copy);
        }
        else
        {
          var dict = (DBDictionary)id.m_obj;
          string key = ((DBDictionary)o.OwnerId.m_obj).NameAt(src);
          if (dict.Contains(key) && cloning == DuplicateRecordCloning.Ignore) { mapping.Add(new IdPair(src, dict.GetAt(key), false, true, true)); continue; }
          result = dict.SetAtInternal(key, copy);
        }
        if (copy is BlockTableRecord btr)
        {
          var entities = btr.m_entities; btr.m_entities = new List<ObjectId>();
          foreach (ObjectId e in entities) { DBObject ec = e.m_obj.CopyState(); ec.m_db = null; btr.m_entities.Add(to.AddObject(ec, result)); }
        }
        mapping.Add(new IdPair(src, result, true, true, true));
      }
    }
  }

  static class For028Extensions
  {
    internal static IEnumerable<string> Skip1(this string[] a) { for (int i = 1; i < a.Length; i++) yield return a[i]; }
  }
}
