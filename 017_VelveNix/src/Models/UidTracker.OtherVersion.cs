/*
 * Lazily created single registry that collects UIDs per type name.
 */
using System;
using System.Collections.Generic;

namespace VelveNix.Models;

internal class UidTracker
{
    private static UidTracker _instance;
    private readonly Dictionary<string, HashSet<string>> _uidsByType;

    private UidTracker()
    {
        // Type names and UIDs are both compared ignoring case, so AddUid("ID_A","Menu") followed
        // by AddUid("id_a","MENU") leaves one entry.
        _uidsByType = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
    }

    public static UidTracker Instance => _instance ??= new UidTracker();
    public Dictionary<string, HashSet<string>> UidsByType => _uidsByType;

    public void AddUid(string uid, string type)
    {
        if (!UidsByType.ContainsKey(type))
        {
            // A set is created the first time a type is seen. Adding a UID that is already present
            // changes nothing.
            UidsByType.Add(type, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
        }

        UidsByType[type].Add(uid);
    }
}
