/*
 * Wraps a loaded ribbon content XML document and builds observable wrapper lists for panel
 * sources, tab sources and tab selectors, plus the quick access toolbar root, once at
 * construction. The lists are not re-read from the document afterwards, so callers must update the
 * XML and the lists together. Any change anywhere in the document sets a dirty flag through the
 * Changed event. Save writes the document back to the file it was loaded from only while that flag
 * is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonContentFile
    {
        private readonly XDocument _document;
        private readonly ObservableCollection<RibbonPanelSource> _panelSourceCollection;
        private readonly ObservableCollection<RibbonTabSource> _tabSourceCollection;
        private readonly ObservableCollection<RibbonTabSelector> _tabSelectorCollection;
        private readonly RibbonQATRoot _quickAccessToolbarRoot;
        private bool _isDirty;
        private const string PanelSourcePath = "/RibbonRoot/RibbonPanelSourceCollection/RibbonPanelSource";
        private const string TabSourcePath = "/RibbonRoot/RibbonTabSourceCollection/RibbonTabSource";
        private const string TabSelectorPath = "/RibbonRoot/RibbonTabSelectors/RibbonTabSelector";
        private const string QATRootPath = "/RibbonRoot/QATRoot";

        /// <summary>
        /// The document must contain /RibbonRoot/QATRoot with a QuickAccessToolbar child, because
        /// the toolbar wrappers read both directly; missing panel, tab or selector paths just give
        /// empty lists.
        /// </summary>
        public RibbonContentFile(XDocument document)
        {
            _document = document;
            _document.Changed += DocumentOnChanged;
            _panelSourceCollection = new ObservableCollection<RibbonPanelSource>(document.XPathSelectElements(PanelSourcePath).Select(x => new RibbonPanelSource(x)));
            _tabSourceCollection = new ObservableCollection<RibbonTabSource>(document.XPathSelectElements(TabSourcePath).Select(x => new RibbonTabSource(x)));
            _tabSelectorCollection = new ObservableCollection<RibbonTabSelector>(document.XPathSelectElements(TabSelectorPath).Select(x => new RibbonTabSelector(x)));
            _quickAccessToolbarRoot = new RibbonQATRoot(document.XPathSelectElement(QATRootPath));
        }

        public ObservableCollection<RibbonPanelSource> PanelSourceCollection => _panelSourceCollection;

        public ObservableCollection<RibbonTabSource> TabSourceCollection => _tabSourceCollection;

        public ObservableCollection<RibbonTabSelector> TabSelectorCollection => _tabSelectorCollection;

        public RibbonQATRoot QuickAccessToolbarRoot => _quickAccessToolbarRoot;

        public bool IsDirty => _isDirty;

        public XDocument Document => _document;

        public static RibbonContentFile Load(string fileName)
        {
            // SetBaseUri records the source location, which Save turns back into a file path.
            var document = XDocument.Load(fileName, LoadOptions.SetBaseUri);

            return new RibbonContentFile(document);
        }

        /// <summary>
        /// Needs a document with a base URI, as Load sets it; LocalPath turns that file URI into a
        /// path. The flag is cleared only after the write returns.
        /// </summary>
        public void Save()
        {
            if (_isDirty)
            {
                var uri = new Uri(_document.BaseUri);

                _document.Save(uri.LocalPath);
                _isDirty = false;
            }
        }

        ~RibbonContentFile()
        {
            _document.Changed -= DocumentOnChanged;
        }

        private void DocumentOnChanged(object sender, XObjectChangeEventArgs e)
        {
            _isDirty = true;
        }
    }
}
