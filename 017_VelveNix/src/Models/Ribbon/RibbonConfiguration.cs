/*
 * Edits a ribbon customization spread over two XML documents: the content file's tab and panel
 * sources, and the workspace file's references that list tabs. Each method changes the XElement
 * tree and the matching wrapper collection together, so the collections keep the document order
 * that index arguments rely on.
 */
using System.Linq;
using System.Windows;
using System.Xml.XPath;
using VelveNix.Properties;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonConfiguration
    {
        public RibbonCommandsFile CommandsFile { get; set; }

        public RibbonWorkspaceFile WorkspaceFile { get; set; }

        public RibbonContentFile ContentFile { get; set; }

        /// <summary>
        /// Appends the tab source to the content file, and appends a reference to the end of the
        /// workspace ribbon root with the tab's Uid as TabId, Show true and IsActive false. If
        /// either parent element is missing, neither document changes.
        /// </summary>
        public void AddTabSource(RibbonTabSource tab)
        {
            var tabSourceCollection = ContentFile.Document.XPathSelectElement("/RibbonRoot/RibbonTabSourceCollection");
            var ribbonRoot = WorkspaceFile.Document.XPathSelectElement("/WorkspaceRoot/Workspace/WSRibbonRoot");

            if (tabSourceCollection != null && ribbonRoot != null)
            {
                tabSourceCollection.Add(tab.Element);
                ContentFile.TabSourceCollection.Add(tab);

                var reference = new System.Xml.Linq.XElement("WSRibbonTabSourceReference");

                reference.SetAttributeValue("TabId", tab.Uid);
                reference.SetAttributeValue("Show", true);
                reference.SetAttributeValue("IsActive", false);

                ribbonRoot.Add(reference);

                var tabReference = new RibbonTabSourceReference(reference);

                WorkspaceFile.TabSourceReferenceCollection.Add(tabReference);
            }
        }

        /// <summary>
        /// The new reference goes before the existing reference at index, while the tab source
        /// itself is still appended last in the content file. With references A, B, C and index 1
        /// the order becomes A, new, B, C, and Insert at 1 gives the collection the same order. An
        /// index that is not below the reference count makes ElementAt throw before anything
        /// changes.
        /// </summary>
        public void InsertTabSource(int index, RibbonTabSource tab)
        {
            var tabSourceCollection = ContentFile.Document.XPathSelectElement("/RibbonRoot/RibbonTabSourceCollection");
            var ribbonRootElement =
                WorkspaceFile.Document.XPathSelectElements("/WorkspaceRoot/Workspace/WSRibbonRoot/WSRibbonTabSourceReference").ElementAt(index);

            if (tabSourceCollection != null && ribbonRootElement != null)
            {
                tabSourceCollection.Add(tab.Element);
                ContentFile.TabSourceCollection.Add(tab);

                var reference = new System.Xml.Linq.XElement("WSRibbonTabSourceReference");

                reference.SetAttributeValue("TabId", tab.Uid);
                reference.SetAttributeValue("Show", true);
                reference.SetAttributeValue("IsActive", false);

                ribbonRootElement.AddBeforeSelf(reference);

                var tabReference = new RibbonTabSourceReference(reference);

                WorkspaceFile.TabSourceReferenceCollection.Insert(index, tabReference);
            }
        }

        /// <summary>
        /// Removes only the workspace reference, found in the XML by the TabId of the item at
        /// index; the tab source stays in the content file. If no element matches, the collection
        /// is left as it is.
        /// </summary>
        public void RemoveTabSource(int index)
        {
            var item = WorkspaceFile.TabSourceReferenceCollection[index];

            var element =
                WorkspaceFile.Document.XPathSelectElement(
                    string.Format(@"/WorkspaceRoot/Workspace/WSRibbonRoot/WSRibbonTabSourceReference[@TabId='{0}']", item.TabId));

            if (element != null)
            {
                element.Remove();
                WorkspaceFile.TabSourceReferenceCollection.Remove(item);
            }
        }

        public void CreatePanelSource(RibbonPanelSource panel)
        {
            var panelSourceCollection = ContentFile.Document.XPathSelectElement("/RibbonRoot/RibbonPanelSourceCollection");
            
            if (panelSourceCollection != null)
            {
                panelSourceCollection.Add(panel.Element);
                ContentFile.PanelSourceCollection.Add(panel);
            }
        }

        /// <summary>
        /// Matches the UID ignoring case and returns when no panel has it. The prompt names the
        /// tabs that reference the panel, or uses the plain delete message when none do. Only on
        /// Yes are the panel and every reference to it removed from both the XML and the wrapper
        /// lists.
        /// </summary>
        public void RemovePanelSource(string uid)
        {
            var item = ContentFile.PanelSourceCollection.FirstOrDefault(x => string.Equals(x.Uid, uid, System.StringComparison.OrdinalIgnoreCase));

            if (item == null) return;

            var tabSources = ContentFile.TabSourceCollection
                .Where(x => x.Panels.Any(y => string.Equals(y.PanelId, item.Uid, System.StringComparison.OrdinalIgnoreCase))).ToList();

            if (MessageBox.Show(tabSources.Any()
                ? string.Format(Resources.Message_DeleteRibbonPanel, string.Join(", ", tabSources.Select(x => x.Name)))
                : Resources.Message_Delete, Resources.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                item.Element.Remove();

                var index = ContentFile.PanelSourceCollection.IndexOf(item);
                ContentFile.PanelSourceCollection.RemoveAt(index);

                foreach (var tabSource in tabSources)
                {
                    // ToList copies the matches, because removing from Panels while enumerating it
                    // would throw.
                    foreach (var panel in tabSource.Panels.Where(x => string.Equals(x.PanelId, item.Uid, System.StringComparison.OrdinalIgnoreCase)).ToList())
                    {
                        tabSource.Panels.Remove(panel);
                        panel.Element.Remove();
                    }
                }
            }
        }

        /// <summary>
        /// Appends a new reference with ResizeStyle Default to the end of the tab, both in the XML
        /// and in Panels; no check is made for an existing reference to the same panel.
        /// </summary>
        public void AddPanelSourceToTabSource(RibbonPanelSource panel, RibbonTabSource tab)
        {
            var panelSource = RibbonPanelSourceReference.MakePanelSourceReference();

            panelSource.PanelId = panel.Uid;

            tab.Element.Add(panelSource.Element);
            tab.Panels.Add(panelSource);
        }

        /// <summary>
        /// index must be a valid position in Panels; the new element goes before that item's
        /// element, so Panels stays in element order.
        /// </summary>
        public void InsertPanelSourceIntoTabSource(int index, RibbonPanelSource panel, RibbonTabSource tab)
        {
            var currentPanelSource = tab.Panels[index];

            var panelSource = RibbonPanelSourceReference.MakePanelSourceReference();

            panelSource.PanelId = panel.Uid;

            currentPanelSource.Element.AddBeforeSelf(panelSource.Element);

            tab.Panels.Insert(index, panelSource);
        }

        /// <summary>
        /// The XPath match is exact, while the list lookup ignores case; each step removes at most
        /// its first match, independently of the other.
        /// </summary>
        public void RemovePanelSourceFromTabSource(string panelUid, RibbonTabSource tab)
        {
            var xPath = string.Format("/RibbonRoot/RibbonTabSourceCollection/RibbonTabSource[@UID='{0}']/RibbonPanelSourceReference[@PanelId='{1}']", tab.Uid, panelUid);

            var element = ContentFile.Document.XPathSelectElement(xPath);

            if (element != null)
            {
                element.Remove();
            }

            var item = tab.Panels.FirstOrDefault(x => string.Equals(x.PanelId, panelUid, System.StringComparison.OrdinalIgnoreCase));

            if (item != null)
            {
                tab.Panels.Remove(item);
            }
        }
    }
}
