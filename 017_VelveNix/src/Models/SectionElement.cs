/*
 * Base for model elements backed by a SectionContainer, built from a list of section copies, a
 * single section, or a new section made from a uid. Uid is the first copy's name, and the
 * structural methods pass straight through to the container.
 */
using VelveNix.Cfg;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VelveNix.Models
{
    abstract class SectionElement
    {
        /// <summary>
        /// Public field, fixed after construction; subclasses read and write settings through it.
        /// </summary>
        public readonly SectionContainer Container;

        protected SectionElement(List<CfgSection> sections)
        {
            Container = new SectionContainer(sections);
        }

        protected SectionElement(CfgSection section)
            : this(new List<CfgSection> { section })
        {

        }

        protected SectionElement(string uid)
            : this(new CfgSection(uid))
        {

        }

        public string Uid
        {
            get { return Container.GetName(); }
        }

        public List<string> ContainerFiles
        {
            get
            {
                // Copies without a File are skipped, and only the file name without directory is
                // kept, one entry per remaining copy in order, so duplicates are possible.
                return Container.Sections.Where(x => x.File != null).Select(x => x.File.FileName).Select(x => Path.GetFileName(x)).ToList();
            }
        }

        public void RemoveFromParents()
        {
            Container.RemoveFromParents();
        }

        public void AddToParent(CfgSection section)
        {
            Container.AddToParent(section);
        }

        public void AddSection(CfgSection section)
        {
            Container.Add(section);
        }

        public void InsertIntoParent(int index, CfgSection section)
        {
            Container.InsertIntoParent(index, section);
        }

        public void Insert(int index, CfgSection section)
        {
            Container.Insert(index, section);
        }

        public CfgSection FirstSection()
        {
            return Container.FirstSection();
        }

        public void InsertSection(int index, CfgSection section)
        {
            Container.InsertSection(index, section);
        }
    }
}
