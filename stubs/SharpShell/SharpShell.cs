// Stands in for the SharpShell library (not served): the property-sheet base classes and the COM association
// attribute that 005 uses. Explorer, their real host, does not run here: a program creates the sheet, sets
// SelectedItemPaths and shows the pages it creates (ShowPages).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SharpShell.Attributes
{
    public enum AssociationType { None, ClassOfExtension, Class, AllFiles, Directory, Drive, UnknownFiles }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            AssociationType = associationType;
            Associations = associations;
        }
        public AssociationType AssociationType { get; }
        public IEnumerable<string> Associations { get; }
    }
}

namespace SharpShell.SharpPropertySheet
{
    public abstract class SharpPropertySheet
    {
        public IEnumerable<string> SelectedItemPaths { get; set; } = Enumerable.Empty<string>();

        protected abstract bool CanShowSheet();
        protected abstract IEnumerable<SharpPropertyPage> CreatePages();

        /// <summary>
        /// What the shell does for the selected items: when the sheet may show, creates its pages and
        /// initialises each one with this sheet. Returns the pages (none when the sheet is not shown).
        /// </summary>
        public IList<SharpPropertyPage> ShowPages()
        {
            if (!CanShowSheet()) return new SharpPropertyPage[0];
            var pages = CreatePages().ToList();
            foreach (var page in pages) page.Initialise(this);
            return pages;
        }
    }

    public class SharpPropertyPage : UserControl
    {
        public string PageTitle { get; set; }
        public Icon PageIcon { get; set; }

        internal void Initialise(SharpPropertySheet parent) => OnPropertyPageInitialised(parent);

        protected virtual void OnPropertyPageInitialised(SharpPropertySheet parent) { }
        protected virtual void OnPropertySheetClose() { }
        protected virtual void OnPropertySheetOK() { }
        protected virtual void OnPropertySheetCancel() { }
        protected virtual void OnPropertySheetApply() { }
    }
}
