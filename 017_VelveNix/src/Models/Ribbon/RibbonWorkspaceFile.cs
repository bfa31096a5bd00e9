/*
 * Loads a workspace XML file, collects the tab source references whose Condition passes, and
 * tracks whether the document has changed since it was loaded or last saved. Dirty tracking comes
 * from the document's Changed event, which fires for edits made through any wrapper sharing this
 * XDocument. Save writes back to the path recorded as the document's base URI, so the document
 * needs to come from Load.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using VelveNix.Cfg;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonWorkspaceFile
    {
        private readonly ObservableCollection<RibbonTabSourceReference> _tabSourceReferenceCollection;

        private readonly XDocument _document;
        private bool _isDirty;

        public RibbonWorkspaceFile(XDocument document)
        {
            _tabSourceReferenceCollection = new ObservableCollection<RibbonTabSourceReference>();

            _document = document;
            // From here on, any change anywhere in the document sets _isDirty; building the
            // wrappers in Load changes no XML, so a freshly loaded file is not dirty.
            _document.Changed += DocumentOnChanged;
        }

        public ObservableCollection<RibbonTabSourceReference> TabSourceReferenceCollection
        {
            get { return _tabSourceReferenceCollection; }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
        }

        public XDocument Document => _document;

        public static RibbonWorkspaceFile Load(string fileName)
        {
            // SetBaseUri records the source location, which Save later turns back into a file
            // path.
            var document = XDocument.Load(fileName, LoadOptions.SetBaseUri);

            var workspaceFile = new RibbonWorkspaceFile(document);

            try
            {
                // An entry is kept when Condition is absent, empty, or evaluates true; the query
                // is lazy, so EvaluateCondition runs during the loop below, inside the try.
                var tabRefCol = from x in document.XPathSelectElements(
                                    "/WorkspaceRoot/Workspace/WSRibbonRoot/WSRibbonTabSourceReference")
                                where x.Attribute("Condition") == null || string.IsNullOrEmpty(x.Attribute("Condition").Value) || VelveNixMain.EvaluateCondition(x.Attribute("Condition").Value)
                                select x;

                foreach (var x in tabRefCol)
                {
                    workspaceFile.TabSourceReferenceCollection.Add(new RibbonTabSourceReference(x));
                }
            }
            catch (Exception ex)
            {
                // A failure during selection is only printed, and the references added before it
                // stay in the collection that is returned.
                VelveNixMain.PrintMessage(ex.Message);
            }

            return workspaceFile;
        }

        public void Save()
        {
            if (_isDirty)
            {
                // LocalPath converts the stored file URI back into a file-system path; the Uri
                // constructor throws on an empty BaseUri, which is what a document not loaded with
                // SetBaseUri has.
                var uri = new Uri(_document.BaseUri);
                _document.Save(uri.LocalPath);

                // The flag is cleared only after the write returns, so if Save throws the document
                // stays dirty.
                _isDirty = false;
            }
        }

        private void DocumentOnChanged(object sender, XObjectChangeEventArgs e)
        {
            _isDirty = true;
        }

        ~RibbonWorkspaceFile()
        {
            _document.Changed -= DocumentOnChanged;
        }
    }
}
