/*
 * Treats a list of CfgSection objects as one logical item that can be spread over several files.
 * Reads take the last section that defines a key, so later sections override earlier ones. Writes
 * change that same section, or the last section when none defines the key. The structural helpers
 * move sections between parents, keeping each section's Parent link in step with its parent's
 * Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelveNix.Cfg;

namespace VelveNix.Models;

internal class SectionContainer
{
    private readonly List<CfgSection> _sections;

    public SectionContainer(List<CfgSection> sections)
    {
        _sections = sections;
    }

    public List<CfgSection> Sections => _sections;

    public string GetName()
    {
        // Uses the first section's name. First throws InvalidOperationException on an empty list.
        return _sections.First().Name;
    }

    public string GetString(string key)
    {
        // With sections [A{Name=1}, B{Name=2}], GetString("Name") returns "2". A key found in no
        // section returns an empty string.
        var section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));

        if (section == null)
        {
            return string.Empty;
        }

        return section.Properties[key];
    }

    public void SetString(string key, string value)
    {
        // Updates the section that currently wins for the key, so the value read afterwards is the
        // one just written.
        var section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key)) ?? _sections.LastOrDefault();

        if (section != null)
        {
            if (section.Properties.ContainsKey(key))
            {
                section.Properties[key] = value;
            }
            else
            {
                // A new key is added only for a non-empty value. Clearing a key that no section
                // has therefore creates nothing.
                if (!string.IsNullOrEmpty(value))
                {
                    // The third argument is a type tag, and it differs per setter: "s" here, "i"
                    // for ints, "f" for bools.
                    section.Properties.Add(key, value, "s", section);
                }
            }
        }
    }

    public int GetInt(string key)
    {
        var section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));

        if (section == null)
        {
            return 0;
        }

        // Throws FormatException when the stored text is not an integer. A missing key reads as 0.
        return int.Parse(section.Properties[key]);
    }

    public void SetInt(string key, int value)
    {
        var section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key)) ?? _sections.LastOrDefault();

        if (section != null)
        {
            if (section.Properties.ContainsKey(key))
            {
                section.Properties[key] = value.ToString();
            }
            else
            {
                section.Properties.Add(key, value.ToString(), "i", section);
            }
        }
    }

    public bool GetBool(string key)
    {
        // True only when the winning value is exactly "1". A missing key or any other text reads
        // as false.
        return _sections.LastOrDefault(x => x.Properties.ContainsKey(key)) is { } section && section.Properties.ContainsKey(key) && section.Properties[key] == "1";
    }

    public void SetBool(string key, bool value)
    {
        var section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key)) ?? _sections.LastOrDefault();

        if (section != null)
        {
            var v = value ? 1 : 0;
            var v2 = v.ToString();

            if (section.Properties.ContainsKey(key))
            {
                section.Properties[key] = v2;
            }
            else
            {
                section.Properties.Add(key, v2, "f", section);
            }
        }
    }

    public void RemoveFromParents()
    {
        foreach (var section in _sections)
        {
            // Detaches each section in both directions.
            section.Parent.Children.Remove(section);
            section.Parent = null;
        }
    }

    public void AddToParent(CfgSection section)
    {
        // The new section goes under the first section's parent, with its Parent set to match.
        var parent = _sections.First().Parent;
        parent.Children.Add(section);

        section.Parent = parent;
    }

    public void Add(CfgSection section)
    {
        // Appends to the last section that already has children, or to the last section when none
        // has any.
        var parent = _sections.LastOrDefault(x => x.Children.Any()) ?? _sections.Last();
        parent.Children.Add(section);

        section.Parent = parent;
    }

    public void InsertIntoParent(int index, CfgSection section)
    {
        if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
        
        // The index counts across the parents' child lists placed end to end. With parents holding
        // 3 and 2 children, index 4 skips the first parent (4 ≥ 3), leaves i = 1, and inserts at
        // position 1 of the second parent. An index equal to the total count throws rather than
        // appending.
        var i = index;

        foreach (var parent in _sections)
        {
            if (i < parent.Parent.Children.Count)
            {
                parent.Parent.Children.Insert(i, section);
                section.Parent = parent.Parent;
                return;
            }

            i -= parent.Parent.Children.Count;
        }

        throw new ArgumentOutOfRangeException(nameof(index));
    }

    public void Insert(int index, CfgSection section)
    {
        if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
        
        // The same end-to-end counting as InsertIntoParent, but over each section's own children.
        var i = index;

        foreach (var parent in _sections)
        {
            if (i < parent.Children.Count)
            {
                parent.Children.Insert(i, section);
                section.Parent = parent;
                return;
            }

            i -= parent.Children.Count;
        }

        throw new ArgumentOutOfRangeException(nameof(index));
    }

    public CfgSection FirstSection()
    {
        // Returns null on an empty list, whereas GetName throws.
        return _sections.FirstOrDefault();
    }

    public void InsertSection(int index, CfgSection section)
    {
        // Changes only this list. The section's Parent and its position in any file tree stay as
        // they are.
        _sections.Insert(index, section);
    }
}
