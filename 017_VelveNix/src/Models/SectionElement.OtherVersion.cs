/*
 * Base class for model objects backed by one or more CfgSection objects. It holds a
 * SectionContainer and passes its structural operations straight through to it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelveNix.Cfg;

namespace VelveNix.Models;

internal abstract class SectionElement
{
    public readonly SectionContainer Container;

    protected SectionElement(List<CfgSection> sections)
    {
        Container = new SectionContainer(sections);
    }

    /// <summary>
    /// The single-section and uid constructors both end up building a one-item list for the
    /// container.
    /// </summary>
    protected SectionElement(CfgSection section) : this(new List<CfgSection> { section })
    {
    }

    protected SectionElement(string uid) : this(new CfgSection(uid))
    {
    }

    /// <summary>
    /// Taken from the first section's name.
    /// </summary>
    public string Uid => Container.GetName();
    /// <summary>
    /// Sections without a file are skipped. The rest give bare file names in section order.
    /// </summary>
    public List<string> ContainerFiles => Container.Sections.Where(x => x.File != null).Select(x => x.File.FileName).Select(x => Path.GetFileName(x)).ToList();

    public void RemoveFromParents() => Container.RemoveFromParents();

    public void AddToParent(CfgSection section) => Container.AddToParent(section);

    public void AddSection(CfgSection section) => Container.Add(section);

    public void InsertIntoParent(int index, CfgSection section) => Container.InsertIntoParent(index, section);

    public void Insert(int index, CfgSection section) => Container.Insert(index, section);

    public CfgSection FirstSection() => Container.FirstSection();

    public void InsertSection(int index, CfgSection section) => Container.InsertSection(index, section);
}
